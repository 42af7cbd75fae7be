// Stand-in for ootii Message Dispatcher (com.ootii.Messages): named messages sent at once to their listeners, or after a delay by the player loop.
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
    /// <summary>
    /// Keeps a listener list for each message type. A message with no delay goes straight to its
    /// listeners. A delayed one waits for EngineLoop's after-update ticks, which count down its
    /// delay in game time. A loop reset drops all listeners and pending messages.
    /// </summary>
    public interface IMessage
    {
        object Data { get; }
    }

    public delegate void MessageHandler(IMessage rMessage);

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Data { get; set; }
        public float Delay { get; set; }
    }

    public static class MessageDispatcher
    {
        static readonly Dictionary<string, List<MessageHandler>> handlers = new Dictionary<string, List<MessageHandler>>();
        static readonly List<Message> delayed = new List<Message>();

        static MessageDispatcher() => Hook();

        // Re-subscribing each time keeps the hooks alive whatever the loop does with its events on reset.
        static void Hook()
        {
            EngineLoop.OnReset -= Clear; EngineLoop.OnReset += Clear;
            EngineLoop.AfterUpdate -= Tick; EngineLoop.AfterUpdate += Tick;
        }

        static void Clear() { handlers.Clear(); delayed.Clear(); }

        public static void AddListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
        {
            if (rHandler == null) return;
            Hook();
            if (!handlers.TryGetValue(rMessageType, out var list)) handlers[rMessageType] = list = new List<MessageHandler>();
            if (!list.Contains(rHandler)) list.Add(rHandler);
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler, bool rImmediate = false)
        {
            if (rHandler != null && handlers.TryGetValue(rMessageType, out var list)) list.Remove(rHandler);
        }

        public static void SendMessage(string rType, float rDelay = 0f) => Send(new Message { Type = rType, Delay = rDelay });

        public static void SendMessageData(string rType, object rData, float rDelay = 0f) => Send(new Message { Type = rType, Data = rData, Delay = rDelay });

        static void Send(Message m)
        {
            if (m.Delay > 0f) { Hook(); delayed.Add(m); return; }
            Deliver(m);
        }

        static void Deliver(Message m)
        {
            if (!handlers.TryGetValue(m.Type, out var list) || list.Count == 0) return;
            // A snapshot lets handlers add or remove listeners; one removed meanwhile is not called.
            foreach (var h in list.ToArray())
                if (list.Contains(h)) h(m);
        }

        static void Tick()
        {
            if (delayed.Count == 0) return;
            float dt = Time.deltaTime;
            var due = new List<Message>();
            foreach (var m in delayed.ToArray())
            {
                m.Delay -= dt;
                if (m.Delay <= 0f) { delayed.Remove(m); due.Add(m); }
            }
            foreach (var m in due) Deliver(m);
        }
    }
}
