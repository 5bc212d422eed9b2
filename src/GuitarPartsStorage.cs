/*
 * Bundles the guitar neck, string and empty-button textures so Game can keep them as one object.
 * Game reads emptyGuitarButtons 0 to 4 for note start positions and index 0 for the size of the
 * control prompts.
 */
namespace Distortion_King
{
    public class GuitarPartsStorage
    {

        public TextureToDraw guitarNeck
        {
            get;
            private set;
        }

        public TextureToDraw[] strings
        {
            get;
            private set;
        }

        public TextureToDraw[] emptyGuitarButtons
        {
            get;
            private set;
        }

        public GuitarPartsStorage(TextureToDraw guitarNeck, TextureToDraw[] strings,
            TextureToDraw[] emptyGuitarButtons)
        {
            this.guitarNeck = guitarNeck;
            this.strings = strings;
            this.emptyGuitarButtons = emptyGuitarButtons;
        }
    }
}
