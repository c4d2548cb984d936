using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{
    /// <summary>
    /// Setup handed to the board scene through SceneMessages.
    /// </summary>
    public class GameSpec
    {

        /// <summary>
        /// 2 players x 5 cards
        /// </summary>
        public Dictionary<Player, List<CardSpec>> initialPlayerCards = new Dictionary<Player, List<CardSpec>>();

        /// <summary>
        /// Set only by the single-player Accept path. Hot-seat leaves it null.
        /// </summary>
        public CardCollection player1Collection;
        /* Cards are visibles.*/
        public bool open;

        /* Player can't choose which card to play */
        public bool random;

        /* Cards can modify rarity and faction rules */
        public bool elemental;

        /* Player can catch others cards on same side */
        public bool same;

        /* Player can catch others cards if sums of side are equals */
        public bool plus;

        /* Player can catch others cards in the same move */
        public bool combo;

        /* Players can choose trade rules */
        public bool battle;

        /* Wall cards are cover by a red stone */
        public bool brokenWall;

        /* Same rule but for walls */
        public bool sameWall;

        /* Plus rule but for walls */
        public bool plusWall;

        /* The game ends if a player's hand has no cards */
        public bool suddenDeath;

    }
}
