using UnityEngine;

namespace UICore
{
    /// <summary>
    /// Owns the room socket for the whole game: the room screen's socket on an object of its own.
    /// </summary>
    public class RoomManager : RoomUI
    {
        private static RoomManager instance;

        public static RoomManager GetInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("RoomManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<RoomManager>();
            }
            return instance;
        }

        /// <summary>
        /// Opens no socket when made: the room socket opens on the WsConnectChat that follows a
        /// room_create or room_join reply.
        /// </summary>
        public override void InitUIOnAwake()
        {
            IniUIData();
        }
    }
}
