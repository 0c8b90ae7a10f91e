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
    }
}
