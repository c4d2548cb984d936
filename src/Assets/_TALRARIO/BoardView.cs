/*
 * Contract for board lookups: a card at an x,y coordinate and the free tiles.
 */
using System.Collections.Generic;

namespace Talrario
{
    public interface BoardView
    {
        CardComponent GetCardAt(int x, int y);
        List<TileComponent> GetFreeTiles();
    }
}
