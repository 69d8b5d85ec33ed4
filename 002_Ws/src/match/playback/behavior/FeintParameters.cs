/*
 * Each class holds the inputs for choosing one player animation as int slots in the inherited
 * m_properties array; a private Property enum gives each field's slot and Size_ sets the array
 * length. Constructors allocate the array and then call init, and the typed properties convert to
 * and from ints (bools as 1 or 0, enums by cast). SelectAnimation passes the whole object to that
 * class's own static Selector, which must be assigned before the first call. KeeperMoveParameters
 * retries through a shared FreeMoveParameters when its selector returns 0xffff.
 */
using System;

namespace match.playback.behavior
{
	internal class FeintParameters : ActionAnimationParametersBase //動作：突破動作
	{
        public FeintParameters() 
        { 
            // The array is created before init is called, and its length comes from Size_: here
            // Type = 8 makes Size_ = 9, giving slots 0 to 8.
            m_properties = new int[(int)Property.Size_];
            init();
		}

        /// <summary>
        /// new hides the inherited Base rather than overriding it, and returns this same object
        /// typed as ActionAnimationParametersBase.
        /// </summary>
        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        /// <summary>
        /// Selector is static and declared separately in each class, so assigning
        /// FeintParameters.Selector sets nothing for FixedFeintParameters or any other class. Until
        /// it is assigned it is null, and SelectAnimation then throws NullReferenceException.
        /// </summary>
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        /// <summary>
        /// Inside the class, this has the static type FeintParameters, so overload resolution on
        /// the selector sees the concrete parameter class rather than a base type.
        /// </summary>
        private int selectAnimation() { return Selector.SelectAnimation(this); }

	    public FeintType Type
        {
            // The getter casts whatever int is in slot 8 without checking it, so a stored 5 comes
            // back as an unnamed FeintType value rather than causing an error.
            get { return (FeintType)m_properties[(int)Property.Type]; }
            set { m_properties[(int)Property.Type] = (int)value; }
        }

        public enum FeintType
        {
            DoubleTouch = 0, // ダブルタッチ
            Scissors = 1,    // シザーズ
            Roulette = 2,    // ルーレット
        }

        public enum FootType
        {
            Both = 0,  // 両足
            Right = 1, // 右足
            Left = 2,  // 左足
        }

		/// <summary>
		/// Type is the only own slot, and Size_ follows it implicitly at 9, so any member inserted
		/// before Size_ raises its value and grows the array.
		/// </summary>
		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Type = 8,
            Size_
 		}
    }
	
	internal class FixedActionParameters : ActionAnimationParametersBase // 動作：定位置アクション
	{
        public FixedActionParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

	    public ActionType Type
        {
            get { return (ActionType)m_properties[(int)Property.Type]; }
            set { m_properties[(int)Property.Type] = (int)value; }
        }

        /// <summary>
        /// Height uses slot 6, below the 8 where this class's own fields start. The same slot 6
        /// carries Height in HeadParameters, KickParameters, PunchingParameters and TrapParameters.
        /// </summary>
        public int Height
        {
            get { return m_properties[(int)Property.Height]; }
            set { m_properties[(int)Property.Height] = value; }
        }

        /// <summary>
        /// These numbers are what slot 8 holds, so renumbering a member changes the meaning of
        /// values already stored.
        /// </summary>
        public enum ActionType
        {
            None = 0,                 // null
            SkillOverhead = 1,        // 頭ダイレクト
            SkillVolleyShoot = 2,     // ノートラップボレー
            SkillLoopShoot = 3,       // ループシュート
            SkillSlidingShoot = 4,    // スライディングシュート
            SkillPassCut = 5,
             SkillHeadingShoot = 6,
       }

        public enum FootType
        {
            Both = 0,  // 両足
            Right = 1, // 右足
            Left = 2,  // 左足
        }

		/// <summary>
		/// Size_ has to be explicit because Height = 6 is declared just before it. If left
		/// implicit, Size_ would be 7, the array would have slots 0 to 6, and reading Type at slot
		/// 8 would throw IndexOutOfRangeException.
		/// </summary>
		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Type = 8,
            Height = 6,
            Size_ = 9,
		}
    }
	
	internal class FixedFeintParameters : ActionAnimationParametersBase // 動作：定位置アクション
	{
        public FixedFeintParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

	    public FeintType Type
        {
            get { return (FeintType)m_properties[(int)Property.Type]; }
            set { m_properties[(int)Property.Type] = (int)value; }
        }

        /// <summary>
        /// This FeintType is a separate type from FeintParameters.FeintType and is shifted by one:
        /// DoubleTouch is 0 there but SkillDoubleTouch is 1 here. Casting the raw int from one to
        /// the other therefore picks the wrong move.
        /// </summary>
        public enum FeintType
        {
            None = 0,                 // null
            SkillDoubleTouch = 1,        // ダブルタッチ
            SkillScissors = 2,     // シザーズ
            SkillRoulette = 3,       // ルーレット
		}

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            /// <summary>
            /// Type = 8 leaves Size_ implicitly at 9.
            /// </summary>
            Type = 8,
            Size_,
		}
    }
	
	internal class FreeMoveParameters : MovingAnimationParametersBase // 動作：自由移動
	{
        public FreeMoveParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            // The name init resolves to MovingAnimationParametersBase.init, which hides the one
            // further up, so BodyDir and MoveDir hold -1 once construction finishes.
            init();
		}

        public new MovingAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public bool Jockey
        {
            // Any nonzero value in the slot reads as true, and the setter writes only 1 or 0.
            // Every bool property in this document follows this pattern.
            get { return m_properties[(int)Property.Jockey] != 0; }
            set { m_properties[(int)Property.Jockey] = value ? 1 : 0; }
        }

        public bool Feint
        {
            get { return m_properties[(int)Property.Feint] != 0; }
            set { m_properties[(int)Property.Feint] = value ? 1 : 0; }
        }

        public bool Parallel // 並進、カニ
        {
            get { return m_properties[(int)Property.Parallel] != 0; }
            set { m_properties[(int)Property.Parallel] = value ? 1 : 0; }
        }

        public bool Delay // もたつき
        {
            get { return m_properties[(int)Property.Delay] != 0; }
            set { m_properties[(int)Property.Delay] = value ? 1 : 0; }
        }

        public bool Near //キーパー近寄る
        {
            get { return m_properties[(int)Property.Near] != 0; }
            set { m_properties[(int)Property.Near] = value ? 1 : 0; }
        }

        public bool TurnLocked //滑り状態の方向転換
        {
            get { return m_properties[(int)Property.TurnLocked] != 0; }
            set { m_properties[(int)Property.TurnLocked] = value ? 1 : 0; }
        }

		public bool Hurry //急ぎ
		{
			get { return m_properties[(int)Property.Hurry] != 0; }
			set { m_properties[(int)Property.Hurry] = value ? 1 : 0; }
		}

		/// <summary>
		/// Implicit numbering from Jockey = 8 gives Feint 9, Parallel 10, Delay 11, Near 12,
		/// TurnLocked 13, Hurry 14 and Size_ 15. Inserting a member in the middle moves every later
		/// slot by one.
		/// </summary>
		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			Jockey = 8,
			Feint,
			Parallel,
			Delay,
			Near,
			TurnLocked,
			Hurry,
			Size_,
		}
    }
	
    /** ヘッド
     */
	internal class HeadParameters : ActionAnimationParametersBase
	{
        public HeadParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        /// <summary>
        /// Far is stored in slot 8 and Height in slot 6 of the same array.
        /// </summary>
        public bool Far
        {
            get { return m_properties[(int)Property.Far] != 0; }
            set { m_properties[(int)Property.Far] = value ? 1 : 0; }
        }

        public int Height
        {
            get { return m_properties[(int)Property.Height]; }
            set { m_properties[(int)Property.Height] = value; }
        }

		/// <summary>
		/// Size_ = 9 is explicit because Height = 6 is declared last. An implicit Size_ would be 7,
		/// which leaves Far's slot 8 outside the array.
		/// </summary>
		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Far = 8,
            Height = 6,
			Size_ = 9,
		}
    }
	
    /** 待機状態パラメータ。
    */
	internal class IdleParameters : ActionAnimationParametersBase //動作：待機
	{
        public IdleParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        /// <summary>
        /// Unlike most classes here, Base returns the object typed as Parameters rather than
        /// ActionAnimationParametersBase.
        /// </summary>
        public new Parameters Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public IdleType Type
        {
            get { return (IdleType)m_properties[(int)Property.Type]; }
            set { m_properties[(int)Property.Type] = (int)value; }
        }

        public bool Around
        {
            get { return m_properties[(int)Property.Around]!=0; }
            set { m_properties[(int)Property.Around] = value ? 1 : 0; }
        }

        public bool Ball
        {
            get { return m_properties[(int)Property.Ball]!=0; }
            set { m_properties[(int)Property.Ball] = value ? 1 : 0; }
        }

        /// <summary>
        /// The values are not in declaration order and 8 is skipped: PKEnclose is 9, PKKamae 10,
        /// Stand 11 and Wall 12. Only the explicit numbers matter for what slot 8 holds, so
        /// reordering lines is harmless but renumbering is not.
        /// </summary>
        public enum IdleType
        {
            Idle = 0,              // 通常待機
            Feint = 1,             // フェイント
            FreeKick = 2,          // フリーキック
            GoalKick = 3,          // ゴールキック
            GoalKeeper = 4,        // キーパー
            Kickoff = 5,           // キックオフ(影武者)
            KickoffKicker = 6,     // キックオフ(キッカー)
            PKGoalKeeper = 7,      // PK キーパー
            PKKamae = 10,          // PK 構え
            PKEnclose = 9,         // PK 囲まれ
            Wall = 12,             // ウォール
            Stand = 11,            // 立ち
            GoalKeeperCoaching = 13, // キーパー : コーチング
            Jockey = 14,
			Dribble = 15,
			Throwin=16,
        }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Around = 9,
            Ball = 10,
            Type = 8,
			/// <summary>
			/// Type 8, Around 9 and Ball 10 need eleven slots, hence the explicit Size_ = 11.
			/// </summary>
			Size_ = 11
		}
    }
	
	internal class KeeperMoveParameters : MovingAnimationParametersBase // 動作：自由移動
	{
        public KeeperMoveParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new MovingAnimationParametersBase Base { get { return this; } }
        /// <summary>
        /// Asks this class's selector first. When it returns 0xffff, the method copies the movement
        /// inputs into the shared FreeMoveParameters, forces TurnLocked to true and returns
        /// whatever the free-move selector picks. Any other result is returned unchanged, and the
        /// fallback path needs FreeMoveParameters.Selector to be assigned as well.
        /// </summary>
        public override int SelectAnimation()
        {
			int ret = selectAnimation();
			if (ret == 0xffff) {
				// g_fallback is one object shared by every KeeperMoveParameters. Only the five
				// fields copied below and TurnLocked are written here; its other flags,
				// IsStopImportant and Continuous are not set from this object.
				FreeMoveParameters fallback = g_fallback;
				fallback.CurrentSpeed = CurrentSpeed;
				fallback.BodyDir = BodyDir;
				fallback.MoveDir = MoveDir;
				fallback.Special = Special;
				fallback.NextSpeed = NextSpeed;
				fallback.TurnLocked = true;
				ret = fallback.SelectAnimation();
			}
			return ret;
		}
        /// <summary>
        /// Created once by the static field initializer and private to this class, so only this
        /// method writes to it.
        /// </summary>
        private static FreeMoveParameters g_fallback = new FreeMoveParameters();
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public bool Ball
        {
            get { return m_properties[(int)Property.Ball] != 0; }
            set { m_properties[(int)Property.Ball] = value ? 1 : 0; }
        }

        /// <summary>
        /// High is 0, so a Posture slot that still holds 0 reads as High.
        /// </summary>
        public enum PostureType
        {
            High = 0, // ハイ
            Mid  = 1, // ミッド
            Low  = 2, // ロー
        }

        public PostureType Posture
        {
            get { return (PostureType)m_properties[(int)Property.Posture]; }
            set { m_properties[(int)Property.Posture] = (int)value; }
        }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			Ball = 8,
            Posture,
			/// <summary>
			/// Ball 8 and Posture 9 make the implicit Size_ 10.
			/// </summary>
			Size_,
		}
    }
	
    /** サイドキック、ボレーキック、彷徨キックなど
    */
	internal class KickParameters : ActionAnimationParametersBase //動作：キック動作
	{
        public KickParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        /// <summary>
        /// Impact, Range and Spin are stored as plain ints and cast back on read, so an
        /// out-of-range value is returned as an unnamed enum value.
        /// </summary>
        public ImpactType Impact
        {
            get { return (ImpactType)m_properties[(int)Property.Impact]; }
            set { m_properties[(int)Property.Impact] = (int)value; }
        }

        public int Height
        {
            get { return m_properties[(int)Property.Height]; }
            set { m_properties[(int)Property.Height] = value; }
        }

        public RangeType Range
        {
            get { return (RangeType)m_properties[(int)Property.Range]; }
            set { m_properties[(int)Property.Range] = (int)value; }
        }

        public SpinType Spin
        {
            get { return (SpinType)m_properties[(int)Property.Spin]; }
            set { m_properties[(int)Property.Spin] = (int)value; }
        }

        public enum ImpactType
        {
            InFront = 0, // インパクトの前側
            InSide  = 1, // インパクトの内側
            InStep  = 2,
            OutSide = 3, // アウトサイド
            Heel    = 4, // ヒール?
        }

        public enum SpinType
        {
            Normal  = 0, // 普通
            TopSpin = 1, // 回転あり
            NoSpin  = 2, // 回転なし
            Curve   = 3,
        }

        public enum RangeType
        {
            Mid     = 0, // 中距離
            Short   = 1, // 近距離
            Long    = 2, // 遠距離
            Far     = 3, // どーん
        }

        public enum FootType
        {
            Both = 0,  // 両足
            Right = 1, // 右足
            Left = 2,  // 左足
        }

		/// <summary>
		/// Height sits at 6, and Impact, Range and Spin take 8 to 10, so Size_ = 11 covers the
		/// highest slot.
		/// </summary>
		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Impact = 8,
            Height = 6,
            Range = 9,
            Spin = 10,
            Size_ = 11,
		}
    }
	
    /** ボール持ってふらふら
    */
	internal class LoseDribbleParameters : ActionAnimationParametersBase
	{
        public LoseDribbleParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			/// <summary>
			/// The class has no accessors of its own, yet Size_ = 9 still allocates slots 0 to 8,
			/// the same length as the one-field classes.
			/// </summary>
			Size_=9,
		}
    }
	
    /** 発を抜かれた虚脱状態
    */
	internal class LoseMoveParameters : ActionAnimationParametersBase
	{
        public LoseMoveParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			/// <summary>
			/// Nine slots, 0 to 8, with no own accessors, as in LoseDribbleParameters.
			/// </summary>
			Size_=9,
		}
    }
	
	internal abstract class MovingAnimationParametersBase : Parameters // 動作：移動
	{
        /// <summary>
        /// This constructor leaves m_properties unset. Each subclass allocates it with its own
        /// Size_, which must be at least 6 so that MoveDir at slot 5 fits.
        /// </summary>
        protected MovingAnimationParametersBase() { }

        public new Parameters Base { get { return this; } }
        
        /// <summary>
        /// These two are ordinary fields outside m_properties. They are not reached by slot index,
        /// not set by init here, and not copied by the KeeperMoveParameters fallback.
        /// </summary>
        public bool IsStopImportant;
        public bool Continuous;
        
        public int BodyDir
        {
            get { return m_properties[(int)Property.BodyDir]; }
            set { m_properties[(int)Property.BodyDir] = value; }
        }

        public int MoveDir
        {
            get { return m_properties[(int)Property.MoveDir]; }
            set { m_properties[(int)Property.MoveDir] = value; }
        }

        /// <summary>
        /// new hides the inherited init instead of overriding it, so the -1 defaults apply only
        /// when init is called through this class or a subclass, as the derived constructors do.
        /// base.init runs first, so its writes cannot replace the two -1 values.
        /// </summary>
        protected new void init()
        {
            base.init();
            BodyDir = -1;
            MoveDir = -1;
		}

		/// <summary>
		/// BodyDir 4 and MoveDir 5 sit below 8, which lets subclasses number their own slots from 8
		/// without colliding.
		/// </summary>
		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			BodyDir = 4,
			MoveDir,
		}
    }
	
	internal class OutOfPlayParameters : ActionAnimationParametersBase //動作：ゴールやビハインド
	{
        public OutOfPlayParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public ActionType Type
        {
            get { return (ActionType)m_properties[(int)Property.Type]; }
            set { m_properties[(int)Property.Type] = (int)value; }
        }

        /// <summary>
        /// Move is 0, so a Type slot holding 0 reads as Move.
        /// </summary>
        public enum ActionType
        {
            Move= 0,              // 移動動作
            Goal= 1,              // ゴール決めた
            Miss= 2,              // ビハインドくらい
            Winner= 3,             // 勝利のガッツポーズ
            PKKickSuccess= 4,        // PK成功
            PKKickFailed= 5        // PK失敗
        }

        public bool IsKeeper
        {
            get { return m_properties[(int)Property.IsKeeper] != 0; }
            set { m_properties[(int)Property.IsKeeper] = value ? 1 : 0; }
        }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			IsKeeper = 9,
            Type = 8,
			/// <summary>
			/// Size_ = 10 is explicit because Type = 8 is declared last. An implicit Size_ would be
			/// 9, leaving IsKeeper at slot 9 outside the array.
			/// </summary>
			Size_ = 10,
		}
    }
	
    /** パンチ
     */
	internal class PunchingParameters : ActionAnimationParametersBase
	{
        public PunchingParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        /// <summary>
        /// Base returns the object typed as Parameters, as in IdleParameters.
        /// </summary>
        public new Parameters Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        /// <summary>
        /// Min 2 and Max 4 are enum constants only; the Forward setter below stores its value
        /// unchanged and does not consult them.
        /// </summary>
        public enum ForwardRange
        {
            Min = 2,
            Max = 4,
        }

        public int Forward
        {
            get { return m_properties[(int)Property.Forward]; }
            set { m_properties[(int)Property.Forward] = value; }
        }

        public int Height
        {
            get { return m_properties[(int)Property.Height]; }
            set { m_properties[(int)Property.Height] = value; }
        }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			Forward = 8,
			Height = 6,
			/// <summary>
			/// Forward 8 and Height 6 need nine slots, and Size_ is explicit because Height = 6 is
			/// declared just before it.
			/// </summary>
			Size_ = 9
		}
    }

    /** サイドキック、ボレーキック、彷徨キックなど
    */
	internal class PuntKickParameters : ActionAnimationParametersBase //動作：キック動作
	{
        public PuntKickParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            /// <summary>
            /// Nine slots, 0 to 8, with no accessors of its own.
            /// </summary>
            Size_ = 9
		}
    }

	internal class SlidingParameters : ActionAnimationParametersBase
	{
        public SlidingParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        /// <summary>
        /// Member order does not matter here: Selector and selectAnimation come before the
        /// properties, yet SelectAnimation still passes the object with every field already set.
        /// </summary>
        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public bool Keep
        {
            get { return m_properties[(int)Property.Keep] != 0; }
            set { m_properties[(int)Property.Keep] = value ? 1 : 0; }
        }

        public bool Keeper
        {
            get { return m_properties[(int)Property.Keeper] != 0; }
            set { m_properties[(int)Property.Keeper] = value ? 1 : 0; }
        }

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Keep = 8,
            Keeper,
			/// <summary>
			/// Keep 8 and Keeper 9 give Size_ 10 implicitly.
			/// </summary>
			Size_
		}
    }
	
	internal class TackleParameters : ActionAnimationParametersBase
	{
        public TackleParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }
        public override int SelectAnimation() { return selectAnimation(); }
        public enum FootType
        {
            Both  = 0, // 両足
            Right = 1, // 右足
            Left  = 2, // 左足
        }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			/// <summary>
			/// Nine slots with no own accessors, matching the other classes that add no fields.
			/// </summary>
			Size_ = 9
		}
    }
	
	internal class ThrowParameters : ActionAnimationParametersBase
	{
        public ThrowParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public bool Near
        {
            get { return m_properties[(int)Property.Near] != 0; }
            set { m_properties[(int)Property.Near] = value ? 1 : 0; }
        }

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Near = 8,
			/// <summary>
			/// Near takes slot 8, so Size_ follows at 9.
			/// </summary>
			Size_
		}
    }
	
	internal class ThrowinParameters : ActionAnimationParametersBase
	{
        public ThrowinParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public bool Release
        {
            get { return m_properties[(int)Property.Release] != 0; }
            set { m_properties[(int)Property.Release] = value ? 1 : 0; }
        }

        /// <summary>
        /// This is a separate type from KickParameters.RangeType but uses the same numbers, so
        /// casting the int between them maps Mid to Mid and Far to Far.
        /// </summary>
        public enum RangeType
        {
            Mid     = 0, // 中距離
            Short   = 1, // 近距離
            Long    = 2, // 遠距離
            Far     = 3, // どーん
        }

        public RangeType Range
        {
            get { return (RangeType)m_properties[(int)Property.Range]; }
            set { m_properties[(int)Property.Range] = (int)value; }
        }

        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Release = 8,
            Range,
			/// <summary>
			/// Release 8 and Range 9 make Size_ 10 implicitly.
			/// </summary>
			Size_
		}
    }
	
	internal class TrapParameters : ActionAnimationParametersBase
	{
        public TrapParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        /// <summary>
        /// PositionType has no member for 0, the value a new int array starts with. Casting 0 still
        /// succeeds and yields an unnamed PositionType.
        /// </summary>
        public enum PositionType
        {
            In        = 1, // インサイド
            Out       = 2, // アウトサイド
            Sole      = 3,
            Heel      = 4, // ヒール
            Breast    = 5, // 胸
            Head      = 6, // 頭
        }

        public bool Back
        {
            get { return m_properties[(int)Property.Back] != 0; }
            set { m_properties[(int)Property.Back] = value ? 1 : 0; }
        }
       
        public PositionType Position
        {
            get { return (PositionType)m_properties[(int)Property.Position]; }
            set { m_properties[(int)Property.Position] = (int)value; }
        }

        public int Height
        {
            get { return m_properties[(int)Property.Height]; }
            set { m_properties[(int)Property.Height] = value; }
        }

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
            Back = 8,
			Position = 9,
			Height = 6,
			/// <summary>
			/// Size_ = 10 is explicit because Height = 6 is declared just before it. An implicit
			/// Size_ would be 7 and cut off Back at 8 and Position at 9.
			/// </summary>
			Size_ = 10
		}
    }
	
	internal class TumbleParameters : ActionAnimationParametersBase
	{
        public TumbleParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }
		
		public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			/// <summary>
			/// Nine slots, 0 to 8, with no accessors of its own.
			/// </summary>
			Size_ = 9
		}
    }
	
	internal class TurnParameters : ActionAnimationParametersBase // 動作：ターンモーション
	{
        public TurnParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        /// <summary>
        /// FreeMove is 0, so a Type slot holding 0 reads as FreeMove.
        /// </summary>
        public enum MoveType
        {
            FreeMove   = 0,  // 通常移動
            Dribble    = 1,  // ドリブル
            GoalKeeper = 2,  // GK
            BallHold   = 3,  // ボールキープ
        }

        public MoveType Type
        {
            get { return (MoveType)m_properties[(int)Property.Type]; }
            set { m_properties[(int)Property.Type] = (int)value; }
        }

		public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			Type = 8,
			/// <summary>
			/// Type 8 makes Size_ 9 implicitly.
			/// </summary>
			Size_
		}
    }
	
    /** 壁ジャンプ
     */
	internal class WallJumpParameters : ActionAnimationParametersBase
	{
        public WallJumpParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public bool Hit
        {
            get { return m_properties[(int)Property.Hit] != 0; }
            set { m_properties[(int)Property.Hit] = value ? 1 : 0; }
        }

        public bool IsDefense
        {
            get { return m_properties[(int)Property.IsDefense] != 0; }
            set { m_properties[(int)Property.IsDefense] = value ? 1 : 0; }
        }

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			Hit = 9,
            IsDefense = 8,
			/// <summary>
			/// Size_ = 10 is explicit because IsDefense = 8 is declared just before it. An implicit
			/// Size_ would be 9 and leave Hit at slot 9 outside the array.
			/// </summary>
			Size_ = 10,
		}
    }

	internal class WinMoveParameters : ActionAnimationParametersBase
	{
        public WinMoveParameters() 
        { 
            m_properties = new int[(int)Property.Size_];
            init();
		}

        public static MatchPlaybackPlayerBehaviorSelector Selector { get; set; }
        private int selectAnimation() { return Selector.SelectAnimation(this); }

        public new ActionAnimationParametersBase Base { get { return this; } }
        public override int SelectAnimation() { return selectAnimation(); }

		private enum Property // 添え字。変更時はシーンファイルの編集も必要！！
		{
			/// <summary>
			/// Nine slots, 0 to 8, with no own accessors; SelectAnimation still passes the object
			/// to WinMoveParameters.Selector.
			/// </summary>
			Size_=9,
		}
    }	
}
