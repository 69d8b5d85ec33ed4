/*
 * Buffers timed playback messages filled by one thread and released in time order by another.
 * Player messages go to one deque per side and player number and are retimed against earlier ones
 * as they are pushed; other messages go to a general deque or an insert deque unchanged. Invoke
 * releases, under m_lock, whatever starts before the fixed AI time minus KeepTime. SetFixedTime
 * blocks its caller on m_timerLock until SetPlaybackTime brings playback within PrefetchTime, plus
 * any pushed shift. Each deque holds a zero-length Fence at its front that marks the last release
 * time.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace match.playback.aiparser
{
    internal class AIMessageQueue
    {
        /// <summary>
        /// Indexed [side, player number]: 2 sides of 18 players, taken from PlayerID.Side (cast to
        /// int) and No in Push.
        /// </summary>
        Deque<AIMessage>[,] m_playersQueue;
        Deque<AIMessage> m_queue;
        /// <summary>
        /// Holds MatchAIMessages from Insert; Invoke releases this deque first, and its messages
        /// are never retimed.
        /// </summary>
        Deque<AIMessage> m_insertQueue;
        /// <summary>
        /// Latest AI time given to SetFixedTime; Invoke releases messages that start up to KeepTime
        /// before it.
        /// </summary>
        float m_fixedAITime;
        /// <summary>
        /// m_lock guards the deques and m_halt; m_timerLock guards the clock fields and the shift
        /// list, and it is the monitor that SetFixedTime waits on.
        /// </summary>
        object m_lock = new object();
        object m_timerLock = new object();
        /// <summary>
        /// Only increases; see SetPlaybackTime.
        /// </summary>
        float m_playbackTime;

        bool m_halt;
        bool m_closed;

        /// <summary>
        /// Sum of Time over m_shiftTimes; it extends the SetFixedTime limit only while positive.
        /// </summary>
        float m_totalShiftTime;
        List<ShiftTime> m_shiftTimes = new List<ShiftTime>();

        #region capacities
        /// <summary>
        /// Smallest per-deque capacity the constructor accepts; smaller requests are raised to it.
        /// </summary>
        const int MinCapacity = 360;
        #endregion

        #region closure
        /// <summary>
        /// Zero-length message whose key frame equals its time, so the backward walk in
        /// correctMessages stops at it; invoking it does nothing.
        /// </summary>
        class Fence : AIMessage
        {
            public Fence(float time)
            {
                StartTime = time;
                KeyFrameTime = time;
                EndTime = time;
            }

            public override void Invoke(AIMessageArgs args)
            {
                // do nothing
            }
        }
        #endregion

        #region times
        /// <summary>
        /// Time extends the SetFixedTime limit until playback reaches LastTime, at which point
        /// SetPlaybackTime removes the entry.
        /// </summary>
        struct ShiftTime
        {
            public float Time;
            public float LastTime;
        }
        #endregion

        /// <summary>
        /// Each deque starts with a Fence at 0, so IsEmpty and correctMessages see a leading anchor
        /// from the start; the general deque gets a capacity of 2880 whatever the argument is.
        /// </summary>
        public AIMessageQueue(int capacity)
        {
            if (capacity < MinCapacity)
            {
                capacity = MinCapacity;
            }

            m_playersQueue = new Deque<AIMessage>[2, 18];
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 18; j++)
                {
                    m_playersQueue[i, j] = new Deque<AIMessage>();
                    m_playersQueue[i, j].Capacity = capacity;
                    insertFence(m_playersQueue[i, j], 0f);
                }
            }
            m_queue = new Deque<AIMessage>();
            m_queue.Capacity = 2880;
            insertFence(m_queue, 0f);

            m_insertQueue = new Deque<AIMessage>();
            m_insertQueue.Capacity = capacity;
            insertFence(m_insertQueue, 0f);
        }

        public delegate void AIMessageHandle(AIMessageArgs args);
        /// <summary>
        /// Invoke only releases messages that start at least this much before the fixed AI time,
        /// which leaves newer ones open to retiming.
        /// </summary>
        public const float KeepTime = 10f;
        /// <summary>
        /// How far the fixed AI time may run ahead of playback before SetFixedTime blocks.
        /// </summary>
        public const int PrefetchTime = 12;

        /// <summary>
        /// Makes every later invoke call return before it releases anything; nothing in this class
        /// clears m_halt.
        /// </summary>
        public void Halt()
        {
            lock (m_lock)
            {
                m_halt = true;
            }
        }

        /// <summary>
        /// A count of 1 counts as empty because each deque carries its leading Fence.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (m_queue.Count > 1)
                {
                    return false;
                }

                if (m_insertQueue.Count > 1)
                {
                    return false;
                }

                Deque<AIMessage> queue;
                var playersQueue = m_playersQueue;
                int sideLength = playersQueue.GetLength(0);
                int playerLength = playersQueue.GetLength(1);
                for (int side = 0; side < sideLength; side++)
                {
                    for (int no = 0; no < playerLength; no++)
                    {
                        queue = playersQueue[side, no];
                        if (queue.Count > 1)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Negative start times are clamped to 0 before the message is appended at the back.
        /// Capacity grows by 30 whenever the next element would exceed it. The correction runs
        /// under m_lock, so invoke cannot release messages while they are being retimed.
        /// </summary>
        void push(AIMessage message, Deque<AIMessage> queue, bool needCorrect)
        {
            if (message.StartTime < 0f)
            {
                message.StartTime = 0f;
            }

            lock (m_lock)
            {
                if (queue.Count + 1 > queue.Capacity)
                {
                    queue.Capacity += 30;
                }

                if (needCorrect)
                {
                    correctMessages(message, queue);
                }

                queue.Push(message);
            }
        }

        /// <summary>
        /// Retimes a new player message against the tail of its deque before it is appended. A
        /// keyed message walks back over overlapping keyless entries until it reaches an
        /// overlapping keyed anchor (node2), an entry that ends by its start, or an entry with a
        /// later key frame. It then shares the gap with that anchor and slides the keyless entries
        /// between them.
        /// </summary>
        void correctMessages(AIMessage message, Deque<AIMessage> queue)
        {
            AIMessage node1 = message;
            AIMessage node2 = message;
            bool hit = false;
            int hitCount = 0;
            using (var it = queue.ReverserEnumerator())
            {
                while (it.MoveNext())
                {
                    node2 = it.Current;
                    if (node2.KeyFrameTime != -1f &&
                        node1.KeyFrameTime != -1f &&
                        node2.KeyFrameTime > node1.KeyFrameTime)
                    {
                        break;
                    }
                    if (node2.EndTime <= node1.StartTime)
                    {
                        break;
                    }

                    // A keyless message looks only at the newest entry and starts at that entry's
                    // end; for example, newest ending at 2.5 and new message 2.3–2.3 gives
                    // 2.5–2.5.
                    if (node1.KeyFrameTime < 0f)
                    {
                        node1.StartTime = node2.EndTime;
                        if (node1.EndTime < node1.StartTime)
                        {
                            node1.EndTime = node1.StartTime;
                        }
                        break;
                    }

                    hit = true;
                    hitCount++;
                    // A keyed entry becomes the anchor; the keyless entries between it and the new
                    // message are slid in the second walk.
                    if (node2.KeyFrameTime >= 0f)
                    {
                        break;
                    }
                }
            }

            if (hit)
            {
                float node2Key = node1.KeyFrameTime;
                float node1Key;
                {
                    // The walk stopped on a keyless entry, so that entry's start becomes the floor
                    // for the slid entries.
                    if (node2.KeyFrameTime < 0f)
                    {
                        node1Key = node2.StartTime;
                    }
                    else
                    {
                        node1Key = node2.KeyFrameTime;
                        // time1 is how long the anchor runs past its key frame, and time2 is how
                        // long the new message runs before its own key frame.
                        var time1 = node2.EndTime - node1Key;
                        var time2 = node2Key - node1.StartTime;
                        // With nothing to share, both meet at the midpoint of the two key frames.
                        if (time1 + time2 <= 0f)
                        {
                            var mid = (node1Key + node2Key) * 0.5f;
                            if (node2.EndTime > mid)
                            {
                                node2.EndTime = mid;
                            }
                            if (node1.StartTime < mid)
                            {
                                node1.StartTime = mid;
                            }
                        }
                        else
                        {
                            // Splits the gap between key frames in proportion to time1 and time2.
                            // For example, anchor key 1.0 ending 1.6 and new message 1.2 keyed 1.8
                            // give mid = 1.0 + 0.8 × 0.6 / 1.2 = 1.4, so the anchor ends and the
                            // new message starts at 1.4.
                            var r = node2Key - node1Key;
                            var mid = node1Key + r * time1 / (time1 + time2);
                            if (node2.EndTime > mid)
                            {
                                node2.EndTime = mid;
                            }
                            if (node1.StartTime < mid)
                            {
                                node1.StartTime = mid;
                            }
                        }
                        // From here on, the anchor's end is the floor for the entries between the
                        // two.
                        node1Key = node2.EndTime;
                        node2Key = node1.StartTime;
                    }
                }
                // Second walk from the newest entry back to node2. Each entry moves earlier so it
                // ends where the next newer one starts; if that would put its start below
                // node1Key, it collapses to zero length there. node2 itself is only trimmed.
                using (var it = queue.ReverserEnumerator())
                {
                    while (it.MoveNext())
                    {
                        var node = it.Current;
                        if (node == node2)
                        {
                            if (node.EndTime > node1.StartTime)
                            {
                                node.EndTime = node1.StartTime;
                            }
                            break;
                        }

                        // Example: floor 1.0, entry 1.5–1.9, next start 1.7 gives dt 0.2 and
                        // 1.3–1.7; with floor 1.4 the entry collapses to 1.4–1.4.
                        var dt = node.EndTime - node1.StartTime;
                        if (node.StartTime - dt < node1Key)
                        {
                            node.StartTime = node1Key;
                            node.EndTime = node1Key;
                        }
                        else
                        {
                            node.StartTime -= dt;
                            node.EndTime -= dt;
                        }
                        node1 = node;
                    }
                }
            }
        }

        /// <summary>
        /// Non-player messages go to the general deque unchanged; an argument whose static type is
        /// PlayerAIMessage binds to the overload below instead.
        /// </summary>
        public void Push(AIMessage message)
        {
            push(message, m_queue, false);
        }

        /// <summary>
        /// Side must be 0 or 1 and No 0 to 17 to index the array; the message is retimed against
        /// that player's earlier messages.
        /// </summary>
        public void Push(PlayerAIMessage message)
        {
            push(message, m_playersQueue[(int)message.PlayerID.Side, message.PlayerID.No], true);
        }

        /// <summary>
        /// Appended without retiming or capacity growth.
        /// </summary>
        public void Insert(MatchAIMessage message)
        {
            lock (m_lock)
            {
                m_insertQueue.Push(message);
            }
        }

        /// <summary>
        /// The cast selects the general-deque overload.
        /// </summary>
        public void DebugPush(float aiTime, AIMessageHandle func)
        {
            Push((AIMessage)new DelegateAIMessage(aiTime, func));
        }

        /// <summary>
        /// Once closed, invoke drains every deque whatever the start times, and Invoke returns
        /// float.MaxValue.
        /// </summary>
        public void Close()
        {
            m_closed = true;
        }

        /// <summary>
        /// Blocks until aiTime is within PrefetchTime of playback, plus the total shift when it is
        /// positive. Monitor.Wait releases m_timerLock while waiting, and each pulse from
        /// SetPlaybackTime rechecks the limit. Example: playback 3.0, no shift, aiTime 15.5 gives
        /// limit 15.0, so the call waits until playback reaches 3.5.
        /// </summary>
        public void SetFixedTime(float aiTime)
        {
            lock (m_timerLock)
            {
                m_fixedAITime = aiTime;
                while (true)
                {
                    var currentTimeLimit = m_playbackTime + PrefetchTime;
                    if (m_totalShiftTime > 0)
                    {
                        currentTimeLimit += m_totalShiftTime;
                    }
                    if (currentTimeLimit >= aiTime)
                    {
                        return;
                    }

                    Monitor.Wait(m_timerLock);
                }
            }
        }

        public void ClearShiftTimes()
        {
            lock (m_timerLock)
            {
                m_shiftTimes.Clear();
                m_totalShiftTime = 0f;
            }
        }

        /// <summary>
        /// Lets the waiting side run shiftTime further ahead until playback passes aiTime.
        /// SetPlaybackTime retires entries only from the front and stops at the first later one, so
        /// an out-of-order entry stays until those before it go.
        /// </summary>
        public void PushShiftTime(float aiTime, float shiftTime)
        {
            lock (m_timerLock)
            {
                m_shiftTimes.Add(new ShiftTime
                {
                    Time = shiftTime,
                    LastTime = aiTime,
                });
                m_totalShiftTime += shiftTime;
            }
        }

        /// <summary>
        /// Advances playback without retiring shift entries.
        /// </summary>
        public void SetPlaybackUpdateTime(float time)
        {
            SetPlaybackTime(time, false);
        }

        /// <summary>
        /// Earlier times leave m_playbackTime unchanged, but shift retirement still compares
        /// against the given time. Pulse wakes one thread blocked in SetFixedTime so it can recheck
        /// its limit.
        /// </summary>
        public void SetPlaybackTime(float time, bool isFixed = true)
        {
            lock (m_timerLock)
            {
                if (m_playbackTime < time)
                {
                    m_playbackTime = time;
                }

                if (isFixed)
                {
                    while (true)
                    {
                        if (m_shiftTimes.Count <= 0)
                        {
                            break;
                        }

                        if (m_shiftTimes[0].LastTime > time)
                        {
                            break;
                        }

                        m_totalShiftTime -= m_shiftTimes[0].Time;
                        m_shiftTimes.RemoveAt(0);
                    }
                }

                Monitor.Pulse(m_timerLock);
            }
        }

        /// <summary>
        /// Pops and invokes messages from the front while they start before invokeEndTime, or all
        /// of them once closed. m_lock is held for the whole batch, so pushes from other threads
        /// wait. If anything was popped, a new Fence at invokeEndTime goes to the front, and a
        /// repeat call with the same time stops at that fence.
        /// </summary>
        void invoke(AIMessageArgs args, Deque<AIMessage> queue, float invokeEndTime)
        {
            lock (m_lock)
            {
                int count = 0;
                while (true)
                {
                    if (m_halt)
                    {
                        Monitor.Pulse(m_lock);
                        return;
                    }

                    if (queue.Count <= 0)
                    {
                        break;
                    }

                    var message = queue.First;

                    if (!m_closed)
                    {
                        if (message.StartTime >= invokeEndTime)
                        {
                            break;
                        }
                    }

                    queue.PopFirst();
                    count++;

                    message.Invoke(args);
                }

                if (count > 0)
                {
                    insertFence(queue, invokeEndTime);
                    if (count > 1)
                    {
                        Monitor.Pulse(m_lock);
                    }
                }
            }
        }

        /// <summary>
        /// Releases messages starting before the fixed AI time minus KeepTime, clamped at 0: the
        /// insert deque first, then each player deque by side and number, then the general deque.
        /// Example: fixed time 14.5 releases what starts before 4.5.
        /// </summary>
        public float Invoke(AIMessageArgs args)
        {
            float message_time = 0f;
            lock (m_timerLock)
            {
                message_time = m_fixedAITime - KeepTime;
            }
            if (message_time < 0)
            {
                message_time = 0;
            }

            invoke(args, m_insertQueue, message_time);

            Deque<AIMessage> queue;
            var playersQueue = m_playersQueue;
            int sideLength = playersQueue.GetLength(0);
            int playerLength = playersQueue.GetLength(1);
            for (int side = 0; side < sideLength; side++)
            {
                for (int no = 0; no < playerLength; no++)
                {
                    queue = playersQueue[side, no];
                    invoke(args, queue, message_time);
                }
            }

            invoke(args, m_queue, message_time);

            if (m_closed)
            {
                return float.MaxValue;
            }

            return message_time;
        }

        /// <summary>
        /// Goes to the front, ahead of unreleased messages, so the next invoke pops it first.
        /// </summary>
        void insertFence(Deque<AIMessage> queue, float time)
        {
            var fence = new Fence(time);
            queue.PushFirst(fence);
        }

        /// <summary>
        /// Each fence is pushed with correction and carries a key frame, so overlapping earlier
        /// messages are retimed against its time and the backward walk of later pushes stops at it.
        /// </summary>
        public void PushFenceToPlayers(float time)
        {
            Deque<AIMessage> queue;
            var playersQueue = m_playersQueue;
            int sideLength = playersQueue.GetLength(0);
            int playerLength = playersQueue.GetLength(1);
            for (int side = 0; side < sideLength; side++)
            {
                for (int no = 0; no < playerLength; no++)
                {
                    queue = playersQueue[side, no];
                    push(new Fence(time), queue, true);
                }
            }
        }

        #region test
        /// <summary>
        /// Calls to these helpers are removed at compile time unless the named symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_TIME")]
        static void debugSetCurrentTime(float time)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_TIME")]
        static void debugSetFenceTime(float time)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG(string fmt, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void ERROR(string fmt, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void WARNING(string fmt, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG_INVOKE(AIMessage message)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG_INVOKE(string fmt, params object[] args)
        {
            LOG("+++ Invoking. {0}", string.Format(fmt, args));
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG_PUSH(AIMessage message)
        {
        }

        [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
        void LOG_PUSH(string fmt, params object[] args)
        {
            LOG("=== Push. {0}", string.Format(fmt, args));
        }

        [System.Diagnostics.Conditional("MATCH_DUMP_CORRECT")]
        void dump(string header, AIMessage message, Deque<AIMessage> queue)
        {
        }
        #endregion
    }
}
