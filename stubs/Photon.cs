// Stand-in for Photon Unity Networking, whose game server can't be had: a lobby in the process.
// Connecting always succeeds; every answer reaches all MonoBehaviours on the next frame, never inside the call,
// as the real service answers later.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Photon {
    public class MonoBehaviour : UnityEngine.MonoBehaviour {
    }
}

public class RoomInfo {
    public string name;
    public int playerCount;
    public int maxPlayers;
}

public class PhotonNetwork {
    static readonly List<RoomInfo> rooms = new List<RoomInfo>();
    static bool isConnecting;
    public static bool connected;
    public static RoomInfo room;
    public static string playerName = string.Empty;

    public static void ConnectUsingSettings(string gameVersion) {
        if (isConnecting)
            return;
        isConnecting = true;
        Player.Later(() => {
            connected = true;
            Player.SendToAll("OnConnectedToPhoton");
            Player.SendToAll("OnJoinedLobby");
        });
    }

    public static RoomInfo[] GetRoomList() {
        return connected ? rooms.ToArray() : new RoomInfo[0];
    }

    // Joins a new room of one player, or fails when the name is taken.
    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers) {
        if (rooms.Any(r => r.name == roomName)) {
            Player.Later(() => Player.SendToAll("OnPhotonCreateRoomFailed"));
            return;
        }
        RoomInfo created = new RoomInfo { name = roomName, maxPlayers = maxPlayers };
        rooms.Add(created);
        Join(created);
    }

    // Joins an existing room that is not full, else fails.
    public static void JoinRoom(string roomName) {
        RoomInfo found = rooms.FirstOrDefault(r => r.name == roomName && r.playerCount < r.maxPlayers);
        if (found == null)
            Player.Later(() => Player.SendToAll("OnPhotonJoinRoomFailed"));
        else
            Join(found);
    }

    static void Join(RoomInfo joined) {
        joined.playerCount++;
        Player.Later(() => {
            room = joined;
            Player.SendToAll("OnJoinedRoom");
        });
    }

    public static void LeaveRoom() {
        RoomInfo left = room;
        Player.Later(() => {
            if (--left.playerCount == 0)
                rooms.Remove(left);
            room = null;
            Player.SendToAll("OnLeftRoom");
        });
    }

    // Another player opens a room in the lobby (the example's "room" command).
    public static void OpenRoomOfAnotherPlayer(string roomName) {
        rooms.Add(new RoomInfo { name = roomName, playerCount = 1, maxPlayers = 20 });
    }
}
