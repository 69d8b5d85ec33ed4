namespace match.playback.aiparser
{
    /// <summary>
    /// マッチングのための操作定義.
	/// InterOP とは inter operation の略
    /// </summary>
    internal enum InterOP
    {
		/// <summary>
		/// Values are opcodes read from the AI stream in this order, so reordering breaks existing
		/// data; the comments list each operand layout in the order it is read.
		/// </summary>
		Nop,			// 何もしない.
		AIStart,		// bp_id:uint32 df_id:uint32 デフォルトプレイヤー
		AIEnd,			// bp_id:uint32 df_id:uint32 デフォルトプレイヤー
		SceneStart,     // actor_id:uint32 sceneno:sint32 スタート演出
		SceneEnd,       // actor_id:uint32 sceneno:sint32 エンド演出
		InPlayStart,    // クリアをパスを切り替える
		InPlayEnd,      // Noneを切る
		ExcitementPointAdd, // エキサイトポイント追加
		SkillStart,     // actor_id:uint32 sceneno:sint32 スキル演出開始
		SkillEnd,       // actor_id:uint32 sceneno:sint32 スキル演出終了
		BallOwner,		// actor_id:uint32 ボール保持者
		BallPos,		// x:float y:float z:float
		SE,             // se:string
		Chant,			// actor_id:uint32 getter:uint8_t チャント
		Idle,			// actor_id:uint32 type:uint8_t walk:uint8_t reverse:uint8_t 
		/// <summary>
		/// The operand note lists z twice after x and y, so the byte count read for Move must
		/// follow the actual parser.
		/// </summary>
		Move,			// actor_id:uint32 type:uint8_t walk:uint8_t reverse:uint8_t x:float y:float z:float z:float 
		Stop,			// actor_id:uint32
		Kick,			// actor_id:uint32 animtype: targettype:uint8_t x:float y:float z:float
		Throwin,		// actor_id:uint32 animtype: targettype:uint8_t x:float y:float z:float
		Trap,			// actor_id:uint32 animtype: ballHeight:uint8_t targettype:uint8_t x:float y:float z:float
		CatchSuccess,   // actor_id:uint32 animtype: targettype: x:float y:float z:float
		CatchFailed,    // actor_id:uint32 animtype: targettype: x:float y:float z:float
		Punching,		// actor_id:uint32 animtype: targettype: x:float y:float z:float
    }
}
