/*
 * Pairs a card with the board tile the AI chose to play it on. The empty constructor leaves both
 * fields null.
 */
namespace Talrario
{
    public class PlayerAIAction
    {
        public CardComponent card;
        public TileComponent tile;

	   public PlayerAIAction ()
        {
        }

        public PlayerAIAction (CardComponent card, TileComponent tile)
        {
            this.card = card;
            this.tile = tile;
        }
    }
}
