/*
 * The top-level record written to a save file: the version, current week, difficulty, AI flag and
 * one entry per player.
 */
using System;
using Types;

namespace Saves
{
    [Serializable]
    public class SaveGameData
    {
        public float Version;
        public int CurrentWeek;
        public int PlayerCount;
        public bool IsAiGame;
        public DifficultyType DifficultyType;
        public PlayerSaveGameData[] Players;
    }
}
