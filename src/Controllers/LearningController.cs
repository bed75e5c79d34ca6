/*
 * Produces training records. On each frame with no job running, it builds a random board and
 * evaluates it on a background worker with player.GetResult. The encoded board and the result are
 * then appended together to kifu.txt. isThinking keeps one evaluation in flight, and turn only
 * counts finished records for the OnGUI label.
 */
using System.IO;
using Models;
using UnityEngine;
using System.Numerics;

namespace Controllers
{
    public class LearningController : MonoBehaviour
    {
        private int turn;
        private bool isThinking;

        Player player = new Player(false,TileType.Black, ThinkType.NegaMaxThink);

        // リソース置き場 
        public static string storagePath { get { return Application.persistentDataPath + "/storage"; } }

        /// <summary>
        /// Row-major, one character per square: 0 empty, 1 black, 2 white.
        /// </summary>
        public static string ToRecord(TileType[,] grid)
        {
            var r = string.Empty;
            for(int i=0;i<Board.size;i++)for(int j=0;j<Board.size;j++)
            {
                if(grid[i,j]==TileType.Empty)
                {
                    r+="0";
                }
                else
                {
                    r+= (grid[i,j]==TileType.Black)?"1":"2";
                }
            }
            return r;
        }

        void Update()
        {
            if (!isThinking)
            {
                Debug.Log("Thinking Start");
                isThinking = true;
                var grid = ToGrid();
                var record = ToRecord(grid);
                Loom.RunAsync(() =>
                              {
                    var result = player.GetResult(grid);
                    Loom.QueueOnMainThread(() =>
                                           {
                        // Line format: the size×size record, a comma, then the ToString text of
                        // the result.
                        Write(record + "," + result.ToString());
                        isThinking = false;
                        turn++;
                    });
                });
            }
        }

        TileType[,] ToGrid()
        {
            var grid = new TileType[Board.size, Board.size];
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    // Row 0 starts empty, rows 1–5 black and the remaining rows white; the 100
                    // swaps that follow only rearrange squares, so these counts are kept.
                    if (r < 1)
                    {
                        grid[r,c] = TileType.Empty;
                    } 
                    else if (r < 6)
                    {
                        grid[r,c] = TileType.Black;
                    } 
                    else 
                    {
                        grid[r,c] = TileType.White;
                    }
                }
            }
            
            for (int i = 0; i < 100; i++)
            {
                var fromR = UnityEngine.Random.Range(0, Board.size);
                var fromC = UnityEngine.Random.Range(0, Board.size);
                var toR = UnityEngine.Random.Range(0, Board.size);
                var toC = UnityEngine.Random.Range(0, Board.size);
                var tile = grid [fromR, fromC];
                grid [fromR, fromC] = grid [toR, toC];
                grid[toR, toC] = tile;
            }
            return grid;
        }
        private void Write(string text)
        {
            if (!Directory.Exists(storagePath))
            {
                Directory.CreateDirectory(storagePath);
            }
            
            // Appends in UTF-8, one line per evaluated board; the folder is created on the first
            // write.
            var filePath = storagePath + "/kifu.txt";
            Debug.Log("Write to " + filePath);
            File.AppendAllText(filePath, text + "\n", System.Text.Encoding.UTF8);
        }

        private void OnGUI()
        {
            GUILayout.Button(turn + ":" + Time.time);
        }
    }
}
