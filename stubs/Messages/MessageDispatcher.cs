// Stand-in for com.ootii's MessageDispatcher: listeners by message name; a message is delivered at once
// (nothing here sends one with a delay).
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
	public delegate void MessageHandler(IMessage rMessage);

	public interface IMessage
	{
		string Type { get; set; }
		object Data { get; set; }
	}

	public class Message : IMessage
	{
		public string Type { get; set; }
		public object Data { get; set; }
	}

	public static class MessageDispatcher
	{
		private static Dictionary<string, List<MessageHandler>> s_handlers = new Dictionary<string, List<MessageHandler>>();

		/// <summary>
		/// rImmediate is ignored here, and the handler is added at once; in ootii's dispatcher it
		/// decides whether the add skips the cache and goes straight to the list.
		/// </summary>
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

		public static void SendMessage(string rType)
		{
			List<MessageHandler> handlers;
			if (!s_handlers.TryGetValue(rType, out handlers))
			{
				return;
			}
			IMessage message = new Message { Type = rType };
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
					handler(message);
				}
			}
		}
	}
}
