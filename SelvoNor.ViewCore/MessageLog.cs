/*
 * Keeps the most recent log entries in insertion order, up to 50. Each method holds a private
 * lock. ToArray returns a separate array that callers can read while other threads keep adding.
 */
using System.Collections.Generic;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Holds the most recent entries of the message log
    /// </summary>
    public class MessageLog
    {
        object syncRoot = new object();
        List<MessageLogEntry> entries = new List<MessageLogEntry>();
        int maxEntries = 50;

        public MessageLog() {}

        public void Add(MessageLogEntry entry)
        {
            lock (syncRoot)
            {
                // Drops the oldest entries first, so the list has room for one more. Example: with
                // 50 entries, the 51st Add removes index 0 and the count stays at 50.
                while (entries.Count >= maxEntries)
                {
                    entries.RemoveAt(0);
                }

                entries.Add(entry);
            }
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                entries.Clear();
            }
        }

        public MessageLogEntry[] ToArray()
        {
            lock (syncRoot)
            {
                return entries.ToArray();
            }
        }
    }
}
