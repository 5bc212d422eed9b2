/*
 * Holds one song chart as returned by Game1.DeserializeSong: its length and the saved buttons that
 * Game.CreateNewGame turns into notes.
 */
using System.Collections.Generic;

namespace Distortion_King
{
    public class DKData
    {
        public int SongLength;
        public List<SavedButton> buttons;

        public DKData()
        {
        }

        public DKData(int SongLength, List<SavedButton> buttons)
        {
            this.SongLength = SongLength;
            this.buttons = buttons;
        }
    }
}
