/*
 * Generates reversi puzzle positions in a loop. On each frame with no job running, it builds a
 * random board and checks it on a background worker with player.HasUniqueAnswer. Boards that pass
 * are appended to problem.txt under persistent storage. isThinking keeps only one check in flight,
 * and numTry raises the number of empty squares every hundred attempts.
 */
using System.IO;
using Models;
using UnityEngine;
using System.Numerics;
using System;

namespace Controllers
{
    public class GenerateProblemsController : MonoBehaviour
    {
        private int turn;
        private bool isThinking;
        private int numTry;

        Player player = new Player(false,TileType.Black, ThinkType.NegaMaxThink);

        // リソース置き場 
        public static string storagePath { get { return Application.persistentDataPath + "/storage"; } }

        /// <summary>
        /// Encodes row by row, one character per square (0 empty, 1 black, 2 white), giving
        /// size×size characters per record.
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

        /// <summary>
        /// 問題の難易度を上げるために、当初は空きマスを少なくして、
        /// 次第に空きマスを多くしていく
        /// </summary>
        /// <value>空きマスの数</value>
        private int NumEmpty
        {
            get
            {
                // Example: tries 0–99 give 2 empty squares, 100–199 give 4, and try 250 gives 6.
                return (numTry/100 + 1)*2;
            }
        }

        void Update()
        {
            if (!isThinking)
            {
                Debug.Log("Thinking Start");
                isThinking = true;
                // The record is built on the main thread from the same grid the check receives.
                var grid = ToGrid(NumEmpty);
                var record = ToRecord(grid);
                Loom.RunAsync(() =>
                              {
                    var hasUniqueAnswer = player.HasUniqueAnswer(grid);
                    Loom.QueueOnMainThread(() =>
                                           {
                        if(hasUniqueAnswer)
                        {
                            Debug.Log("THIS IS UNIQUE ANSWER."+NumEmpty);
                            Write(record);
                        }
                        // Flags and counters change on the main thread after the check. turn and
                        // numTry advance together, and turn is used only for the OnGUI label.
                        isThinking = false;
                        turn++;
                        numTry++;
                    });
                });
            }
        }

        TileType[,] ToGrid(int numEmpty)
        {
            var grid = new TileType[Board.size, Board.size];
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    // Checkerboard fill; then the first numEmpty squares in row-major order are
                    // emptied.
                    grid[r,c] = (r+c) % 2 == 0 ? TileType.Black : TileType.White;
                }
            }

            for (int i=0; i < numEmpty; i++)
            {
                int r = i/Board.size;
                int c = i%Board.size;
                grid[r, c] = TileType.Empty;
            }

            // 100 random swaps, where from and to may be the same square; swapping only moves
            // squares around, so the counts of empty, black and white squares stay the same.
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
            
            var filePath = storagePath + "/problem.txt";
            Debug.Log("Write to " + filePath);
            // Appends one record per line in UTF-8, after creating the storage folder if it is
            // missing.
            File.AppendAllText(filePath, text + "\n", System.Text.Encoding.UTF8);
        }

        private void OnGUI()
        {
            GUILayout.Button(turn + ":" + Time.time);
        }
    }
}
