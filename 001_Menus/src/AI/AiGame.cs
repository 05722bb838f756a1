/*
 * Serializable record of one game: its length as a DifficultyType int, its weekly rounds, and
 * parallel investment id and share-amount lists.
 */
using System.Collections.Generic;
using Buildings;
using Players;
using Types;
using Types.Comparers;
using UnityEngine;
using Action = System.Action;

namespace AI {
    [System.Serializable]
    public class AiGame {
        public int Id;
        public int GameLength; // DifficultyType
        public List<AiRound> Rounds;
        public List<int> InvestmentKeys; // ids
        public List<int> InvestmentValues; // amount of stocks
    }
    
}
