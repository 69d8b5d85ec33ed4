// Stand-in for the native XMPP chat plug-in (XmppPlugin) used for the lobby chat: rooms are kept in
// the running program, so a message sent to a room reaches every member in it (the sender too, as
// XMPP group chat echoes), delivered by message to each member's callback object; a member leaving
// sends the others {"type":"left","username":<user>}. Connecting needs no server.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class XmppPlugin
{
	private class Member
	{
		public string Jid;
		public string CallbackObject;
		public string CallbackMethod;
	}

	private static readonly Dictionary<string, List<Member>> s_rooms = new Dictionary<string, List<Member>>();

	private static readonly Member s_self = new Member();
	private static bool s_connected;
	private static string s_room;

	public static void setCallback(string gameObjectName, string methodName)
	{
		s_self.CallbackObject = gameObjectName;
		s_self.CallbackMethod = methodName;
	}

	public static void connect(string host, string jid, string password)
	{
		s_self.Jid = jid;
		s_connected = true;
	}

	public static void disconnect()
	{
		leaveRoom();
		s_connected = false;
	}

	public static bool isConnected()
	{
		return s_connected;
	}

	public static void joinRoom(string roomId)
	{
		if (!s_connected)
		{
			return;
		}
		leaveRoom();
		List<Member> members;
		if (!s_rooms.TryGetValue(roomId, out members))
		{
			members = new List<Member>();
			s_rooms[roomId] = members;
		}
		members.Add(s_self);
		s_room = roomId;
	}

	public static bool isJoined()
	{
		return s_room != null;
	}

	public static void leaveRoom()
	{
		if (s_room == null)
		{
			return;
		}
		List<Member> members = s_rooms[s_room];
		members.Remove(s_self);
		s_room = null;
		string user = s_self.Jid.Split('@')[0];
		deliver(members, "{\"type\":\"left\",\"username\":\"" + user + "\"}");
	}

	public static void sendRoomMessage(string message)
	{
		if (s_room != null)
		{
			deliver(s_rooms[s_room], message);
		}
	}

	private static void deliver(List<Member> members, string message)
	{
		foreach (Member member in members.ToList())
		{
			GameObject receiver = GameObject.Find(member.CallbackObject);
			if (receiver != null)
			{
				receiver.SendMessage(member.CallbackMethod, message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
