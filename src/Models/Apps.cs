/*
 * Holds the scene names, the tag names that Scenes assigns and Program searches for, and Config,
 * which reads the saved battle conditions from PlayerPrefs.
 */
using System;
using UnityEngine;

namespace Models
{
    /// <summary>
    /// アプリ全体で使うシーン名、タグ名、設定
    /// </summary>
    public class Apps
    {
        /// <summary>
        /// シーン名
        /// </summary>
        public class Scene
        {
            public static string Battle = "Battle";
            public static string Practice = "Practice";
        }

        /// <summary>
        /// タグ名
        /// </summary>
        public class Tag
        {
            public static string Tile = "Tile";
            public static string ConditionLevelButton = "ConditionLevelButton";
            public static string ConditionTebanEdge = "ConditionTebanEdge";
        }

        /// <summary>
        /// 保存された対局条件。未保存ならタイトル画面と同じ既定値 (Level2, 黒)
        /// </summary>
        public class Config
        {
            /// <summary>
            /// Each read parses the stored name again, so a newly saved value shows at once. With
            /// no key, it parses Level2, and a stored string that is not an exact member name makes
            /// Enum.Parse throw.
            /// </summary>
            public static ComLevel SelectedComLevel
            {
                get
                {
                    return (ComLevel)Enum.Parse(typeof(ComLevel),
                        PlayerPrefs.GetString(PlayerPrefKeys.ConditionCpuLevel, ComLevel.Level2.ToString()));
                }
            }

            public static TileType SelectedTeban
            {
                get
                {
                    // With no key, this falls back to Black.
                    return (TileType)Enum.Parse(typeof(TileType),
                        PlayerPrefs.GetString(PlayerPrefKeys.ConditionPlayerTeban, TileType.Black.ToString()));
                }
            }
        }
    }
}
