/*
 * A game participant: a side index (BLUEPLAYER or REDPLAYER), whether AI controls it, and a score
 * that starts at 5.
 */
using System;
using UnityEngine;

namespace Talrario
{
    [Serializable]
    public class Player
    {
        public int index;
        public bool isAI;
        public int score = 5;

        public const int BLUEPLAYER = 0;
        public const int REDPLAYER = 1;

        public Player() { }

        public Player(int index, bool isAI)
        {
            this.index = index;
            this.isAI = isAI;
        }
    }
}
