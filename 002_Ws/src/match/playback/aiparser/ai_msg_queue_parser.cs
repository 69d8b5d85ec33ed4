/*
 * Defines AI playback messages and a reorderer for the AI instruction array. AIMessageReorder
 * walks the array and yields the position of each instruction, returning most at once. It holds
 * movement, dribble and action opcodes, then sliding and goalkeeper opcodes, then match and scene
 * end, in three queues. Those queues are drained in that group order once OPCODE_END is reached.
 * The message classes give each message a single instant as start, key-frame and end time, and
 * forward Invoke to a delegate or to the sound manager.
 */
using System.Collections.Generic;

namespace match.playback.aiparser { 
    /// <summary>
    /// A message that happens at one instant and passes its arguments straight to the stored
    /// handler.
    /// </summary>
    class DelegateAIMessage : AIMessage {
        private AIMessageQueue.AIMessageHandle m_invoker;
        public DelegateAIMessage(float time, AIMessageQueue.AIMessageHandle invoker)
        {
            StartTime    = time;
            KeyFrameTime = time;
            EndTime      = time;

            m_invoker = invoker;
        }
        public override void Invoke(AIMessageArgs args) {
            m_invoker(args);
        }
    }
}

namespace match.playback.aiparser { 
    /// <summary>
    /// Current is an index into the instruction array, not an opcode. The parameterless constructor
    /// leaves the array null, so Reset(aiInfo) must be called before MoveNext.
    /// </summary>
    class AIMessageReorder : IEnumerator<int> {
        private int m_current;
        private int m_pc = 0;
        private S2MatchAIQueue.s2mAIQueue[] m_queue = null;
        private Queue<int>[] m_delayQueue = new Queue<int>[] {
            new Queue<int>(),
            new Queue<int>(),
            new Queue<int>(),
        };

        public AIMessageReorder() { }
        public AIMessageReorder(ai.AIMatchInfo aiInfo) { Reset(aiInfo); }
        public void Dispose() { }

        int IEnumerator<int>.Current { get { return m_current; } }
        object System.Collections.IEnumerator.Current { get { return (this as IEnumerator<int>).Current; } }
    
        /// <summary>
        /// Restarts from the first instruction and empties the delay queues, but keeps the same
        /// array.
        /// </summary>
        public void Reset() {
            m_pc      = 0;
            m_current = 0;

            foreach (Queue<int> i in m_delayQueue) {
                i.Clear();
            }
        }
        public void Reset(ai.AIMatchInfo aiInfo) {
            this.m_queue = aiInfo.MessageQueue.aique;
            this.Reset();
        }
        /// <summary>
        /// Example: [MOVE_START a, other b, MATCH_END c, GK_HAND d, other e, OPCODE_END] yields b,
        /// e, a, d, c. Deferred opcodes loop on without returning, while any other opcode returns
        /// at once.
        /// </summary>
        public bool MoveNext() {
            while (true) {
                S2MatchAIQueue.s2mAIQueue queue = m_queue[m_pc];
                
                switch (queue.GetOpcode()) {
                case S2MatchAIQueue.s2mAIQueue.Opcode.OPCODE_END:
                    // The position stays on OPCODE_END, so each further call comes back here and
                    // hands out one more held entry. The first queue empties fully before the
                    // second, and the second before the third.
                    foreach (Queue<int> i in m_delayQueue) {
                        if (i.Count > 0) {
                            m_current = i.Peek();
                            i.Dequeue();
                            return true;
                        }
                    }
                    return false;

                case S2MatchAIQueue.s2mAIQueue.Opcode.MOVE_START:
                case S2MatchAIQueue.s2mAIQueue.Opcode.MOVE_UPDATE:
                case S2MatchAIQueue.s2mAIQueue.Opcode.MOVE_END:
                case S2MatchAIQueue.s2mAIQueue.Opcode.MOVE_STOP:
                case S2MatchAIQueue.s2mAIQueue.Opcode.BP_DRIBBLE_START:
                case S2MatchAIQueue.s2mAIQueue.Opcode.BP_DRIBBLE_UPDATE:
                case S2MatchAIQueue.s2mAIQueue.Opcode.BP_DRIBBLE_END:
                case S2MatchAIQueue.s2mAIQueue.Opcode.BP_DRIBBLE_STOP:
                case S2MatchAIQueue.s2mAIQueue.Opcode.ACTION_BEGIN:
                case S2MatchAIQueue.s2mAIQueue.Opcode.ACTION_END:
                    {
                        m_delayQueue[0].Enqueue(m_pc);
                        break;
                    }
                case S2MatchAIQueue.s2mAIQueue.Opcode.MOVE_SLIDING:
                case S2MatchAIQueue.s2mAIQueue.Opcode.GK_HAND:
                case S2MatchAIQueue.s2mAIQueue.Opcode.GK_FOOT:
                    { 
                        m_delayQueue[1].Enqueue(m_pc); 
                        break; 
                    }
                case S2MatchAIQueue.s2mAIQueue.Opcode.MATCH_END:
                case S2MatchAIQueue.s2mAIQueue.Opcode.SCENE_END:
                    {
                        m_delayQueue[2].Enqueue(m_pc);
                        break;
                    }
                default: {
                        m_current = m_pc;
                        // Advanced before returning so the next call starts at the following
                        // instruction, using each instruction's own size.
                        m_pc += s2mAIQueueEx.GetCodeSize(queue);
                        return true;
                    }
                }
                m_pc += s2mAIQueueEx.GetCodeSize(queue);
            }
        }
    }
}
namespace match.playback.aiparser {
    abstract class SoundAIMessage : AIMessage {
        protected SoundAIMessage(float time) {
            StartTime    = time;
            KeyFrameTime = time;
            EndTime      = time;
        }
    }
    /// <summary>
    /// The handler receives the key-frame time as its invoke time.
    /// </summary>
    class ActionSoundAIMessage : SoundAIMessage {
        public  delegate void MessageHandler(float invokeTime, AIMessageArgs args);
        private MessageHandler m_func;

        public ActionSoundAIMessage(float time, MessageHandler func) : base(time) {
            m_func = func;
        }
        public override void Invoke(AIMessageArgs args) {
            m_func.Invoke(KeyFrameTime, args);
        }
    }
    class WhistleSoundAIMessage : SoundAIMessage {
        private string m_label;
        private bool m_isHighPriority;
        /// <summary>
        /// The lock lets Label be read or replaced from another thread without overlapping a sound
        /// being played with it.
        /// </summary>
        private object m_lock = new object();

        public WhistleSoundAIMessage(float time, string label, bool isHighPriority) : base(time) {
            m_label = label;
            m_isHighPriority = isHighPriority;
        }
        public string Label {
            get { lock (m_lock) { return m_label; } }
            set { lock (m_lock) { m_label = value; } }
        }
        public override void Invoke(AIMessageArgs args) {
            lock (m_lock) {
                // The whistle is scheduled at the key-frame time with the label held at the moment
                // of invoking.
                args.Man.PlaySE(KeyFrameTime, m_label, m_isHighPriority);
            }
        }
    }
}
namespace match.playback.aiparser {
    abstract class StatusAIMessage : AIMessage {
        protected StatusAIMessage(float time) {
            StartTime    = time;
            KeyFrameTime = time;
            EndTime      = time;
        }
    }
    /// <summary>
    /// Same shape as the sound message: the handler gets the key-frame time and the arguments.
    /// </summary>
    class ActionStatusAIMessage : StatusAIMessage {
        public delegate void MessageHandler(float invokeTime, AIMessageArgs args);
        private MessageHandler m_func;

        public ActionStatusAIMessage(float time, MessageHandler func) : base(time) {
            m_func = func;
        }
        public override void Invoke(AIMessageArgs args) {
            m_func.Invoke(KeyFrameTime, args);
        }
    }
}
