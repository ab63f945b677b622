// Stand-in for com.ootii's MessageDispatcher: listeners by message name; a send without delay is delivered at once,
// a delayed one on the first frame after its delay in game time (a hidden runner object delivers it).
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
	public delegate void MessageHandler(IMessage rMessage);

	public interface IMessage
	{
		string Type { get; set; }
		object Data { get; set; }
		float Delay { get; set; }
	}

	public class Message : IMessage
	{
		public string Type { get; set; }
		public object Data { get; set; }
		public float Delay { get; set; }
	}

	public static class MessageDispatcher
	{
		private static Dictionary<string, List<MessageHandler>> s_handlers = new Dictionary<string, List<MessageHandler>>();
		private static List<KeyValuePair<float, IMessage>> s_delayed = new List<KeyValuePair<float, IMessage>>();
		private static MessageDispatcherRunner s_runner;

		public static void AddListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
		{
			List<MessageHandler> handlers;
			if (!s_handlers.TryGetValue(rMessageType, out handlers))
			{
				handlers = new List<MessageHandler>();
				s_handlers[rMessageType] = handlers;
			}
			if (!handlers.Contains(rHandler))
			{
				handlers.Add(rHandler);
			}
		}

		public static void RemoveListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
		{
			List<MessageHandler> handlers;
			if (s_handlers.TryGetValue(rMessageType, out handlers))
			{
				handlers.Remove(rHandler);
			}
		}

		public static void SendMessage(string rType, float rDelay = 0f)
		{
			SendMessage(rType, null, rDelay);
		}

		public static void SendMessage(string rType, object rData, float rDelay = 0f)
		{
			SendMessage(new Message { Type = rType, Data = rData, Delay = rDelay });
		}

		public static void SendMessage(IMessage rMessage)
		{
			if (rMessage.Delay > 0f)
			{
				if (s_runner == null)
				{
					// A new runner (first use, or the old one was destroyed with its world): nothing left is due.
					s_delayed.Clear();
					GameObject go = new GameObject("MessageDispatcher");
					Object.DontDestroyOnLoad(go);
					s_runner = go.AddComponent<MessageDispatcherRunner>();
				}
				s_delayed.Add(new KeyValuePair<float, IMessage>(Time.time + rMessage.Delay, rMessage));
				return;
			}
			List<MessageHandler> handlers;
			if (!s_handlers.TryGetValue(rMessage.Type, out handlers))
			{
				return;
			}
			foreach (MessageHandler handler in handlers.ToArray())
			{
				// Handlers of destroyed objects (never removed) are dropped.
				Object owner = handler.Target as Object;
				if (handler.Target is Object && owner == null)
				{
					handlers.Remove(handler);
				}
				else
				{
					handler(rMessage);
				}
			}
		}

		/// <summary>Delivers the delayed messages that are due.</summary>
		internal static void Update()
		{
			foreach (KeyValuePair<float, IMessage> entry in s_delayed.ToArray())
			{
				if (entry.Key <= Time.time)
				{
					s_delayed.Remove(entry);
					entry.Value.Delay = 0f;
					SendMessage(entry.Value);
				}
			}
		}
	}

	/// <summary>Hidden object whose Update delivers the delayed messages.</summary>
	public class MessageDispatcherRunner : MonoBehaviour
	{
		private void Update()
		{
			MessageDispatcher.Update();
		}
	}
}
