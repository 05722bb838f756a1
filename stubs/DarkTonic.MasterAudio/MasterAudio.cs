// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio): no sound is heard; it only keeps the state the game
// reads back (playlists' volume and mute, master volume).
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static float MasterVolumeLevel { get; set; } = 1f;

        public static void PlaySound(string sType)
        {
        }

        public static void StopAllOfSound(string sType)
        {
        }

        public static void MuteBus(string busName)
        {
        }

        public static void UnmuteBus(string busName, bool checkMute = true)
        {
        }

        public static void MutePlaylist(string playlistControllerName)
        {
            PlaylistController.InstanceByName(playlistControllerName).isMuted = true;
        }

        public static void UnmutePlaylist(string playlistControllerName)
        {
            PlaylistController.InstanceByName(playlistControllerName).isMuted = false;
        }

        public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime)
        {
            PlaylistController.InstanceByName(playlistControllerName).PlaylistVolume = targetVolume;
        }

        public static void MuteEverything()
        {
            PlaylistController.SetAllMuted(true);
        }

        public static void UnmuteEverything()
        {
            PlaylistController.SetAllMuted(false);
        }
    }

    /// <summary>A named playlist player of the scene's audio; each name the game uses has one.</summary>
    public class PlaylistController
    {
        private static readonly Dictionary<string, PlaylistController> _instances = new Dictionary<string, PlaylistController>();

        public float PlaylistVolume { get; internal set; } = 1f;

        public bool isMuted { get; internal set; }

        public static PlaylistController InstanceByName(string playlistControllerName)
        {
            if (!_instances.TryGetValue(playlistControllerName, out var controller))
            {
                controller = new PlaylistController();
                _instances[playlistControllerName] = controller;
            }
            return controller;
        }

        internal static void SetAllMuted(bool muted)
        {
            foreach (var controller in _instances.Values)
            {
                controller.isMuted = muted;
            }
        }
    }
}
