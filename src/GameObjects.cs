/*
 * Shared type declarations: an interface with a single exit method, and enums naming song clips,
 * playable songs, controller kinds and difficulty levels. Play takes a Song and a Difficulty for
 * the song being played, and the game keeps a ControllerType for the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;

namespace Distortion_King
{
    #region ENUMERATORS
    public interface IHasGoThroughExit
    {
        void IGoThroughExit();
    }
    public enum UnrealSong
    {
        MainMenuSong,
        Credits,
        ViperClip,
        AtonementClip,
        RevengeClip,
        BreakingDownClip,
        StuckInTimeClip,
        SongPassedClip,
        SongFailedClip
    }
    public enum Song
    {
        BreakingDown,
        Revenge,
        Atonement,
        Viper,
        StuckInTime
    }
    public enum ControllerType
    {
        /// <summary>
        /// When the player's controller is Guitar, Play counts the held face buttons only on a
        /// frame where the D-pad up or down changes from released to pressed; otherwise each face
        /// button is tested on its own.
        /// </summary>
        Guitar,
        StandardXbox360
    }
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    }
    #endregion ENUMERATORS
}
