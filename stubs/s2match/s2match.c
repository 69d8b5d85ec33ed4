/*
 * Stand-in for the native match engine s2match (libraries s2match_0001 / s2match_0002) that the
 * game drives through S2MatchInterface.cs and S2MatchAIQueue.cs. The real engine is not available;
 * this is a plain simulation written from the C# side's structs: deterministic from
 * s2mInitData.match.uRandSeed, one step of 1/30 s per Run, an opcode stream in the layout that
 * S2MatchAIQueue.s2mAIQueue decodes, and a result consistent with that stream.
 * Built twice, with S2M_PREFIX v0001_ and v0002_ (see s2match.targets).
 */
#include <stdint.h>
#include <string.h>
#include <math.h>

#ifndef S2M_PREFIX
#define S2M_PREFIX v0001_
#endif
#define S2M_CAT2(a, b) a##b
#define S2M_CAT(a, b) S2M_CAT2(a, b)
#define S2M_EXPORT(name) __attribute__((visibility("default"))) S2M_CAT(S2M_PREFIX, name)

/* ---- structs, laid out as S2MatchInterface.cs / S2MatchAIQueue.cs declare them ---- */
enum { SIDE_NUM = 2, PLAYER_MAX = 11, MEMBER_MAX = 18, PLAYERACTION_NUM = 55, PARAM_COUNT = 7,
	SPSKILL_NUM = 3, KNACK_NUM = 4, CHANGEPLAN_NUM = 4, SCORED_MAX = 32, HM_X = 19, HM_Z = 13,
	QUEUE_MAX = PLAYER_MAX * 10 };

typedef struct { int16_t x, z; } Vec2;
typedef struct { uint32_t uRandSeed; float fHalfMatchTime; uint16_t auMemberChangePlan[CHANGEPLAN_NUM]; uint32_t uPKMatch; } s2mMatch;
typedef struct { uint8_t unused; } s2mDebug;
typedef struct { uint16_t uMSec, uKickTiming; Vec2 vMove; } s2mAction;
typedef struct { int32_t nID; uint8_t uLevel; } s2mSpSkill;
typedef struct { int32_t nID; } s2mKnack;
typedef struct {
	uint32_t uCardID; uint16_t uLevel; uint32_t uTeamRole; int32_t eRole4;
	uint32_t auParam[PARAM_COUNT]; s2mSpSkill aSpSkill[SPSKILL_NUM]; s2mKnack aKnack[KNACK_NUM];
} s2mCardPlayer;
typedef struct { int32_t nID; } s2mFormation;
typedef struct {
	s2mMatch match; s2mDebug debug; s2mAction aAction[PLAYERACTION_NUM];
	s2mCardPlayer aCardPlayer[SIDE_NUM * MEMBER_MAX]; s2mFormation aFormation[SIDE_NUM];
} s2mInitData;
typedef struct { uint8_t unused; } s2mData;
typedef struct { int16_t x, y, z, padding; } Vec3;
typedef struct {
	uint32_t uFrame, uMatchTimeMSec; int32_t nHalf, eSetPlay; uint16_t uScoreHome, uScoreAway;
	Vec3 vBall; Vec3 avPlayer[SIDE_NUM * PLAYER_MAX]; float afPlayerDir[SIDE_NUM * PLAYER_MAX];
} s2mMatchInfo;
typedef struct { uint8_t auValue[HM_X * HM_Z]; } s2mHeatmapInfo;
typedef struct {
	uint32_t uExcitement; uint16_t uScore, uPKMatchScore, uPossession, uShoot, uShootInGoalMouth, uFoul,
	uOffside, uCK, uFK, uCross, uPass, uPasscut, uTackle, uChasing, uSave;
} TeamStats;
typedef struct {
	uint32_t uExcitement; uint16_t uShoot, uPass, uCK, uFK, uDribble, uDribbleMatchupWin, uPasscut,
	uTackle, uChasing, uSave, uAirplay, uSkillRankA, uSkillRankB, uSkillRankC;
} PlayerStats;
typedef struct { uint16_t uSide, uNo, uTime, uTimeAdd; } ScoredPlayer;
typedef struct {
	TeamStats aTeamStats[SIDE_NUM]; PlayerStats aPlayerStats[SIDE_NUM * MEMBER_MAX];
	ScoredPlayer aScoredPlayers[SCORED_MAX];
} s2mResultData;
typedef struct { uint16_t aique[QUEUE_MAX]; uint32_t num; } s2mAIQueueArray;

/* opcodes (S2MatchAIQueue.s2mAIQueue.Opcode) and the enums their operands carry */
enum { OP_MATCH_START = 1, OP_MATCH_END = 2, OP_SCENE_START = 3, OP_SCENE_END = 4, OP_INPLAY = 5,
	OP_OUTOFPLAY = 6, OP_PKMATCH_START = 7, OP_PKMATCH_END = 8, OP_PKMATCH_GOAL = 9, OP_PKMATCH_NEXT_KICKER = 10,
	OP_FOUL_CARD = 13, OP_BP_DRIBBLE_START = 17, OP_BP_PASS = 21, OP_BP_SHOOT = 23, OP_BP_TRAP = 27,
	OP_MOVE_START = 28, OP_ACTION_BEGIN = 40, OP_ACTION_END = 41, OP_GK_HAND = 42, OP_GK_THROW = 44, OP_BALLKICK_GROUNDER = 46, OP_BALLKICK_FLY = 47,
	OP_MATCHUP_BP_WIN = 57, OP_MATCHUP_BP_LOSE = 58, OP_EXCITEMENT_ADD = 60, OP_END = 1023 };
enum { SP_INPLAY = 0, SP_KICKOFF = 1, SP_CK = 3, SP_GK = 4, SP_FK_DIRECT = 5, SP_MATCH_END = 9 };
enum { OOP_GOAL = 1, OOP_MY_GOALLINE_OUT = 3, OOP_ENEMY_GOALLINE_OUT = 4, OOP_FOUL = 6,
	OOP_TIMEUP_1ST_HALF = 8, OOP_TIMEUP_2ND_HALF = 9 };
enum { EP_SHOOT = 1, EP_GOAL = 3, EP_PASS = 4, EP_CROSS = 5, EP_DRIBBLE = 6, EP_MATCHUPWIN = 7,
	EP_PASSCUT = 9, EP_SAVING = 13, EP_CK = 15, EP_INDIRECT_FK = 16 };
enum { ACT_BP_TUMBLE = 0, ACT_DF_SLIDING = 4, ACT_SHORTPASS = 8, ACT_CENTERING = 12, ACT_SHOOT = 14, ACT_GK_THROW = 36 };
enum { PARAM_OFFENSE = 1, PARAM_TECHNIQUE = 2, PARAM_DEFENSE = 4, PARAM_POWER = 5 };
enum { SPEED_RUN = 525 };
enum { WARNING_NONE = 0, WARNING_YELLOW = 1 };

#define FPS 30
#define PITCH_X 5263.0f
#define PITCH_Z 3405.0f

/* phases of the match loop */
enum { PH_SCENE, PH_PLAY, PH_FLIGHT, PH_RESTART_WAIT, PH_PK, PH_DONE };
enum { FL_PASS, FL_SHOT, FL_CROSS, FL_THROW };

typedef struct { float x, z; } Pos;

static struct {
	int active;
	s2mInitData init;
	uint32_t rng;
	uint32_t frame, halfFrames, frameInHalf;
	int half;                       /* 0, 1, 2 = finished */
	int phase, phaseFrames;         /* frames left in the phase */
	int setplay, cause;             /* restart being prepared, cause of the last out of play */
	int ownerSide, ownerNo;         /* ball carrier (-1 none) */
	int takerSide, takerNo;
	int flightKind, flightSide, flightFrom, flightTo, flightCut;
	Pos ball, flightEnd;
	Pos pos[SIDE_NUM][PLAYER_MAX];
	float attack[SIDE_NUM], defense[SIDE_NUM];
	uint32_t possession[SIDE_NUM];
	int scored;
	int pkKicks[SIDE_NUM], pkKicker, pkDone;  /* penalty shootout: kicks taken, kicker waiting for the result */
	uint32_t actionEnd[SIDE_NUM][PLAYER_MAX];  /* step at which a player's action (tumble, sliding) ends; 0 none */
	s2mResultData result;
	uint32_t hmBall[HM_X * HM_Z], hmTeam[SIDE_NUM][HM_X * HM_Z], hmPlayer[SIDE_NUM][PLAYER_MAX][HM_X * HM_Z];
	s2mAIQueueArray queue;
} g;

/* formation: x along the own half (0 = own goal, 1 = halfway), z across */
static const float g_base[PLAYER_MAX][2] = {
	{0.02f, 0.0f}, {0.30f, -0.6f}, {0.25f, -0.2f}, {0.25f, 0.2f}, {0.30f, 0.6f},
	{0.60f, -0.6f}, {0.55f, -0.2f}, {0.55f, 0.2f}, {0.60f, 0.6f}, {0.90f, -0.2f}, {0.90f, 0.2f} };

static uint32_t rnd(void)
{
	uint32_t x = g.rng;
	x ^= x << 13; x ^= x >> 17; x ^= x << 5;
	return g.rng = x;
}
static int rnd_n(int n) { return (int)(rnd() % (uint32_t)n); }
static float rnd_f(void) { return (float)(rnd() & 0xffffff) / (float)0x1000000; }

/* direction of attack along x: home attacks -x in the first half (match/SideEx.cs) */
static float dir(int side) { return ((side == 0) == (g.half == 0)) ? -1.0f : 1.0f; }
static Pos goal_of(int attackingSide) { Pos p = { dir(attackingSide) * PITCH_X, 0.0f }; return p; }
static float dist(Pos a, Pos b) { return sqrtf((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z)); }
static int16_t clamp16(float v) { return (int16_t)(v < -32767.0f ? -32767 : v > 32767.0f ? 32767 : v); }

static void emit(int op, int side, int no, int n, const int *operands)
{
	int i;
	if (op != OP_END && g.queue.num + 2 + n > QUEUE_MAX) return; /* keep room for OP_END */
	g.queue.aique[g.queue.num++] = (uint16_t)((side & 1) << 15 | (no & 0x1f) << 10 | (op & 0x3ff));
	for (i = 0; i < n; ++i) g.queue.aique[g.queue.num++] = (uint16_t)operands[i];
}

static PlayerStats *pstats(int side, int no) { return &g.result.aPlayerStats[side * MEMBER_MAX + no]; }

static void add_ep(int side, int no, int point, int kind)
{
	int ops[4];
	pstats(side, no)->uExcitement += (uint32_t)point;
	g.result.aTeamStats[side].uExcitement += (uint32_t)point;
	ops[0] = point; ops[1] = 0; ops[2] = kind; ops[3] = (int)(g.result.aTeamStats[side].uExcitement & 0xffff);
	emit(OP_EXCITEMENT_ADD, side, no, 4, ops);
}

static void begin_action(int side, int no, int action)
{
	int ops[1];
	ops[0] = action;
	emit(OP_ACTION_BEGIN, side, no, 1, ops);
	g.actionEnd[side][no] = g.frame + FPS;
}

static void end_actions(void)
{
	int s, i;
	for (s = 0; s < SIDE_NUM; ++s)
		for (i = 0; i < PLAYER_MAX; ++i)
			if (g.actionEnd[s][i] && g.frame >= g.actionEnd[s][i]) {
				g.actionEnd[s][i] = 0;
				emit(OP_ACTION_END, s, i, 0, 0);
			}
}

static int kick_frames(int action)
{
	return g.init.aAction[action].uKickTiming * FPS / 1000;
}

static void place_players(void)
{
	int s, i;
	for (s = 0; s < SIDE_NUM; ++s)
		for (i = 0; i < PLAYER_MAX; ++i) {
			/* own goal line is at -dir * PITCH_X */
			g.pos[s][i].x = -dir(s) * PITCH_X * (1.0f - g_base[i][0]);
			g.pos[s][i].z = g_base[i][1] * PITCH_Z;
		}
}

static void start_scene(int setplay, int side, int no, Pos at, int frames)
{
	int ops[1];
	g.setplay = setplay; g.takerSide = side; g.takerNo = no;
	g.ownerSide = -1;
	g.ball = at;
	g.pos[side][no] = at;
	ops[0] = setplay;
	emit(OP_SCENE_START, side, no, 1, ops);
	g.phase = PH_RESTART_WAIT; g.phaseFrames = frames;
}

static void out_of_play(int cause, int side, int no)
{
	int ops[3];
	g.cause = cause;
	g.ownerSide = -1;
	emit(OP_OUTOFPLAY, side, no, 0, 0);
	ops[0] = cause; ops[1] = g.result.aTeamStats[0].uScore; ops[2] = g.result.aTeamStats[1].uScore;
	emit(OP_SCENE_END, side, no, 3, ops);
	g.phase = PH_SCENE; g.phaseFrames = (cause == OOP_GOAL) ? 4 * FPS : 2 * FPS;
}

static void kickoff(int side)
{
	Pos c = { 0.0f, 0.0f };
	place_players();
	start_scene(SP_KICKOFF, side, 10, c, 2 * FPS);
}

static void give_ball(int side, int no)
{
	int ops[3];
	Pos target;
	g.ownerSide = side; g.ownerNo = no;
	g.ball = g.pos[side][no];
	/* carry the ball toward the opponent's goal for a while */
	target.x = g.ball.x + dir(side) * (600.0f + 900.0f * rnd_f());
	target.z = g.ball.z * 0.7f + (rnd_f() - 0.5f) * 800.0f;
	if (fabsf(target.x) > PITCH_X - 300.0f) target.x = dir(side) * (PITCH_X - 300.0f);
	ops[0] = clamp16(target.x); ops[1] = clamp16(target.z); ops[2] = SPEED_RUN;
	emit(OP_BP_DRIBBLE_START, side, no, 3, ops);
	g.phase = PH_PLAY; g.phaseFrames = FPS / 2 + rnd_n(2 * FPS);
}

/* opponent outfield player nearest to a point */
static int nearest(int side, Pos p)
{
	int i, best = 1;
	for (i = 1; i < PLAYER_MAX; ++i)
		if (dist(g.pos[side][i], p) < dist(g.pos[side][best], p)) best = i;
	return best;
}

static void kick(int op, int side, int no, int action, Pos to, float height, float speed)
{
	int ops[5];
	int frames = (int)(dist(g.ball, to) / speed * FPS) + 1;
	ops[0] = clamp16(to.x); ops[1] = clamp16(height); ops[2] = clamp16(to.z);
	ops[3] = frames * 1000 / FPS; ops[4] = g.init.aAction[action].uKickTiming;
	emit(op, side, no, 5, ops);
	g.flightEnd = to; g.flightSide = side; g.flightFrom = no;
	g.ownerSide = -1;
	g.phase = PH_FLIGHT; g.phaseFrames = frames + kick_frames(action);
}

static void pass(int side, int no, int cross)
{
	int ops[1];
	int to, opp = 1 - side;
	Pos target;
	do { to = 1 + rnd_n(PLAYER_MAX - 1); } while (to == no);
	if (cross) { to = 9 + rnd_n(2); target = goal_of(side); target.x -= dir(side) * 1100.0f; target.z = (rnd_f() - 0.5f) * 1200.0f; }
	else target = g.pos[side][to];
	g.pos[side][to] = target;
	ops[0] = to;
	emit(OP_BP_PASS, side, no, 1, ops);
	g.flightKind = cross ? FL_CROSS : FL_PASS; g.flightTo = to;
	/* interception against the defending side's strength */
	g.flightCut = rnd_f() < 0.12f * g.defense[opp] / g.attack[side] ? nearest(opp, target) : -1;
	kick(cross ? OP_BALLKICK_FLY : OP_BALLKICK_GROUNDER, side, no, cross ? ACT_CENTERING : ACT_SHORTPASS,
		target, cross ? 180.0f : 0.0f, cross ? 2000.0f : 1500.0f);
}

static void shoot(int side, int no)
{
	Pos target = goal_of(side);
	pstats(side, no)->uShoot++;
	g.result.aTeamStats[side].uShoot++;
	emit(OP_BP_SHOOT, side, no, 0, 0);
	add_ep(side, no, 5, EP_SHOOT);
	target.z = (rnd_f() - 0.5f) * 900.0f;
	g.flightKind = FL_SHOT;
	kick(OP_BALLKICK_FLY, side, no, ACT_SHOOT, target, 100.0f + 150.0f * rnd_f(), 2500.0f);
}

static void arrive(void)
{
	int side = g.flightSide, opp = 1 - side, ops[5];
	g.ball = g.flightEnd;
	if (g.flightKind == FL_SHOT) {
		float onTarget = 0.55f, scoreRate = 0.35f * g.attack[side] / g.defense[opp];
		if (rnd_f() >= onTarget) {
			out_of_play(OOP_ENEMY_GOALLINE_OUT, side, g.flightFrom);
			g.setplay = SP_GK; g.takerSide = opp; g.takerNo = 0;
			return;
		}
		g.result.aTeamStats[side].uShootInGoalMouth++;
		if (rnd_f() < scoreRate) {
			ScoredPlayer *sp;
			uint32_t minute = g.frameInHalf * 45u / g.halfFrames;
			g.result.aTeamStats[side].uScore++;
			if (g.scored < SCORED_MAX) {
				sp = &g.result.aScoredPlayers[g.scored++];
				sp->uSide = (uint16_t)side; sp->uNo = (uint16_t)g.flightFrom;
				sp->uTime = (uint16_t)((minute > 44 ? 44 : minute) + 1 + 45 * g.half);
				sp->uTimeAdd = (uint16_t)(minute > 44 ? minute - 44 : 0);
			}
			add_ep(side, g.flightFrom, 20, EP_GOAL);
			out_of_play(OOP_GOAL, side, g.flightFrom);
			g.setplay = SP_KICKOFF; g.takerSide = opp;
			return;
		}
		/* saved by the keeper */
		pstats(opp, 0)->uSave++;
		g.result.aTeamStats[opp].uSave++;
		ops[0] = clamp16(g.ball.x); ops[1] = 100; ops[2] = clamp16(g.ball.z); ops[3] = 0; ops[4] = 0;
		emit(OP_GK_HAND, opp, 0, 5, ops);
		add_ep(opp, 0, 5, EP_SAVING);
		if (rnd_n(3) == 0) {
			/* tipped over the line: corner kick */
			out_of_play(OOP_MY_GOALLINE_OUT, opp, 0);
			g.setplay = SP_CK; g.takerSide = side; g.takerNo = 5 + rnd_n(4);
			return;
		}
		g.ownerSide = opp; g.ownerNo = 0; g.pos[opp][0] = g.ball;
		g.flightKind = FL_THROW; g.phase = PH_PLAY; g.phaseFrames = 2 * FPS;
		return;
	}
	if (g.flightCut >= 0) {
		int cutter = g.flightCut;
		g.pos[opp][cutter] = g.ball;
		pstats(opp, cutter)->uPasscut++;
		g.result.aTeamStats[opp].uPasscut++;
		add_ep(opp, cutter, 3, EP_PASSCUT);
		ops[0] = 1; emit(OP_BP_TRAP, opp, cutter, 1, ops);
		give_ball(opp, cutter);
		return;
	}
	pstats(side, g.flightFrom)->uPass++;
	g.result.aTeamStats[side].uPass++;
	add_ep(side, g.flightFrom, g.flightKind == FL_CROSS ? 3 : 1, g.flightKind == FL_CROSS ? EP_CROSS : EP_PASS);
	ops[0] = g.flightKind == FL_CROSS ? 2 : 0;
	emit(OP_BP_TRAP, side, g.flightTo, 1, ops);
	if (g.flightKind == FL_CROSS) { g.pos[side][g.flightTo] = g.ball; g.ownerSide = side; g.ownerNo = g.flightTo; shoot(side, g.flightTo); return; }
	give_ball(side, g.flightTo);
}

static void decide(void)
{
	int side = g.ownerSide, no = g.ownerNo, opp = 1 - side, ops[2];
	if (g.flightKind == FL_THROW && no == 0) {
		int to = 1 + rnd_n(4);
		ops[0] = to;
		emit(OP_GK_THROW, side, 0, 1, ops);
		g.flightKind = FL_PASS; g.flightTo = to; g.flightCut = -1;
		kick(OP_BALLKICK_FLY, side, 0, ACT_GK_THROW, g.pos[side][to], 100.0f, 1200.0f);
		return;
	}
	if (dist(g.ball, goal_of(side)) < 2500.0f && rnd_n(10) < 6) { shoot(side, no); return; }
	if (rnd_n(10) < 7) { pass(side, no, 0); return; }
	/* take on the nearest defender */
	{
		int def = nearest(opp, g.ball);
		pstats(side, no)->uDribble++;
		if (rnd_f() < 0.6f * g.attack[side] / g.defense[opp]) {
			pstats(side, no)->uDribbleMatchupWin++;
			ops[0] = opp; ops[1] = def; emit(OP_MATCHUP_BP_WIN, side, no, 2, ops);
			add_ep(side, no, 3, EP_DRIBBLE);
			give_ball(side, no);
		} else if (rnd_n(8) == 0) {
			/* foul on the dribbler: free kick, now and then a yellow card */
			g.result.aTeamStats[opp].uFoul++;
			ops[0] = opp; ops[1] = def; emit(OP_MATCHUP_BP_LOSE, side, no, 2, ops);
			ops[0] = rnd_n(3) == 0 ? WARNING_YELLOW : WARNING_NONE;
			emit(OP_FOUL_CARD, opp, def, 1, ops);
			out_of_play(OOP_FOUL, opp, def);
			g.setplay = SP_FK_DIRECT; g.takerSide = side; g.takerNo = no;
		} else {
			pstats(opp, def)->uTackle++;
			g.result.aTeamStats[opp].uTackle++;
			begin_action(opp, def, ACT_DF_SLIDING);
			begin_action(side, no, ACT_BP_TUMBLE);
			ops[0] = opp; ops[1] = def; emit(OP_MATCHUP_BP_LOSE, side, no, 2, ops);
			add_ep(opp, def, 3, EP_MATCHUPWIN);
			g.pos[opp][def] = g.ball;
			give_ball(opp, def);
		}
	}
}

static void restart(void)
{
	int side = g.takerSide, no = g.takerNo;
	Pos at = g.ball;
	if (g.setplay == SP_KICKOFF) { kickoff(side); return; }
	if (g.setplay == SP_GK) { at = g.pos[side][0]; at.x = -dir(side) * (PITCH_X - 550.0f); at.z = 0.0f; }
	if (g.setplay == SP_CK) { at = goal_of(side); at.z = (rnd_n(2) ? 1.0f : -1.0f) * PITCH_Z; }
	start_scene(g.setplay, side, no, at, 2 * FPS);
}

static void in_play(void)
{
	int side = g.takerSide, no = g.takerNo;
	emit(OP_INPLAY, side, no, 0, 0);
	g.ball = g.pos[side][no];
	g.ownerSide = side; g.ownerNo = no;
	switch (g.setplay) {
	case SP_CK:
		pstats(side, no)->uCK++; g.result.aTeamStats[side].uCK++;
		add_ep(side, no, 2, EP_CK);
		g.result.aTeamStats[side].uCross++;
		pass(side, no, 1);
		break;
	case SP_FK_DIRECT:
		pstats(side, no)->uFK++; g.result.aTeamStats[side].uFK++;
		add_ep(side, no, 2, EP_INDIRECT_FK);
		pass(side, no, 0);
		break;
	case SP_GK:
		g.flightKind = FL_THROW; g.phase = PH_PLAY; g.phaseFrames = FPS;
		break;
	default:
		pass(side, no, 0);
		break;
	}
	g.setplay = SP_INPLAY;
}

/* off-ball players follow the ball, one player per side per step */
static void move_players(void)
{
	int s, i = (int)(g.frame % PLAYER_MAX), ops[3];
	for (s = 0; s < SIDE_NUM; ++s) {
		Pos t;
		if (i == 0 || (s == g.ownerSide && i == g.ownerNo)) continue;
		t.x = -dir(s) * PITCH_X * (1.0f - g_base[i][0]) * 0.6f + g.ball.x * 0.4f;
		t.z = g_base[i][1] * PITCH_Z * 0.8f + g.ball.z * 0.2f;
		g.pos[s][i] = t;
		ops[0] = clamp16(t.x); ops[1] = clamp16(t.z); ops[2] = SPEED_RUN;
		emit(OP_MOVE_START, s, i, 3, ops);
	}
	if (g.ownerSide >= 0 && g.ownerNo != 0) {
		Pos *p = &g.pos[g.ownerSide][g.ownerNo];
		p->x += dir(g.ownerSide) * 500.0f / FPS;
		if (fabsf(p->x) > PITCH_X - 300.0f) p->x = dir(g.ownerSide) * (PITCH_X - 300.0f);
		g.ball = *p;
	}
}

static void end_half(void)
{
	if (g.half == 0) { out_of_play(OOP_TIMEUP_1ST_HALF, 0, 0); g.setplay = SP_KICKOFF; g.takerSide = 1; }
	else { out_of_play(OOP_TIMEUP_2ND_HALF, 0, 0); g.setplay = SP_MATCH_END; }
	g.phaseFrames = 3 * FPS;
}

/* penalty shootout: five kicks each, then sudden death; one step per kick phase */
static int pk_decided(void)
{
	int a = g.result.aTeamStats[0].uPKMatchScore, b = g.result.aTeamStats[1].uPKMatchScore;
	if (g.pkKicks[0] <= 5 && g.pkKicks[1] <= 5 && (g.pkKicks[0] < 5 || g.pkKicks[1] < 5))
		return a > b + (5 - g.pkKicks[1]) || b > a + (5 - g.pkKicks[0]);
	return g.pkKicks[0] == g.pkKicks[1] && a != b;
}

static void pk_step(void)
{
	int ops[2];
	int side = g.pkKicks[0] > g.pkKicks[1] ? 1 : 0;
	int no = 10 - g.pkKicks[side] % 10;
	if (g.pkKicker) {
		int scored = rnd_f() < 0.75f * g.attack[side] / g.defense[1 - side];
		g.pkKicker = 0;
		g.pkKicks[side]++;
		if (scored) g.result.aTeamStats[side].uPKMatchScore++;
		ops[0] = scored;
		emit(OP_PKMATCH_GOAL, side, no, 1, ops);
		if (pk_decided()) {
			emit(OP_PKMATCH_END, 0, 0, 0, 0);
			g.pkDone = 1;
			g.phase = PH_SCENE; g.setplay = SP_MATCH_END; g.phaseFrames = 3 * FPS;
			return;
		}
		g.phaseFrames = FPS;
		return;
	}
	ops[0] = g.pkKicks[side]; ops[1] = 0;
	emit(OP_PKMATCH_NEXT_KICKER, side, no, 2, ops);
	g.pkKicker = 1;
	g.phaseFrames = 2 * FPS;
}

static void finish(void)
{
	uint32_t total = g.possession[0] + g.possession[1];
	uint16_t home = (uint16_t)(total ? (g.possession[0] * 100 + total / 2) / total : 50);
	g.result.aTeamStats[0].uPossession = home;
	g.result.aTeamStats[1].uPossession = (uint16_t)(100 - home);
}

int S2M_EXPORT(Init)(s2mInitData *initData)
{
	int s, i, k;
	float minutes = initData->match.fHalfMatchTime > 0.0f ? initData->match.fHalfMatchTime : 5.0f;
	memset(&g, 0, sizeof(g));
	g.init = *initData;
	g.rng = initData->match.uRandSeed ? initData->match.uRandSeed : 0x2545f491u;
	g.halfFrames = (uint32_t)(minutes * 60.0f * FPS);
	for (s = 0; s < SIDE_NUM; ++s) {
		for (i = 0; i < PLAYER_MAX; ++i) {
			const uint32_t *p = initData->aCardPlayer[s * MEMBER_MAX + i].auParam;
			g.attack[s] += (float)(p[PARAM_OFFENSE] + p[PARAM_TECHNIQUE]);
			g.defense[s] += (float)(p[PARAM_DEFENSE] + p[PARAM_POWER]);
		}
		g.attack[s] = g.attack[s] / PLAYER_MAX + 100.0f;
		g.defense[s] = g.defense[s] / PLAYER_MAX + 100.0f;
	}
	for (k = 0; k < 8; ++k) rnd();
	g.active = 1;
	g.queue.num = 0;
	emit(OP_MATCH_START, 0, 0, 0, 0);
	kickoff(0);
	return 1;
}

int S2M_EXPORT(Run)(s2mData *data)
{
	(void)data;
	if (!g.active || g.phase == PH_DONE) { g.queue.num = 0; emit(OP_END, 0, 0, 0, 0); return 0; }
	if (g.frame > 0) g.queue.num = 0;
	++g.frame;
	end_actions();
	if (g.phase == PH_PLAY || g.phase == PH_FLIGHT) {
		++g.frameInHalf;
		g.possession[g.ownerSide >= 0 ? g.ownerSide : g.flightSide]++;
		move_players();
	}
	if (--g.phaseFrames <= 0) {
		switch (g.phase) {
		case PH_SCENE:
			if (g.setplay == SP_MATCH_END && g.init.match.uPKMatch && !g.pkDone &&
				g.result.aTeamStats[0].uScore == g.result.aTeamStats[1].uScore) {
				emit(OP_PKMATCH_START, 0, 0, 0, 0);
				g.phase = PH_PK; g.phaseFrames = 2 * FPS;
				break;
			}
			if (g.setplay == SP_MATCH_END) {
				g.half = 2; g.phase = PH_DONE;
				finish();
				emit(OP_MATCH_END, 0, 0, 0, 0);
				emit(OP_END, 0, 0, 0, 0);
				return 0;
			}
			if (g.cause == OOP_TIMEUP_1ST_HALF) { g.half = 1; g.frameInHalf = 0; }
			restart();
			break;
		case PH_RESTART_WAIT: in_play(); break;
		case PH_FLIGHT: arrive(); break;
		case PH_PLAY: decide(); break;
		case PH_PK: pk_step(); break;
		}
	}
	if ((g.phase == PH_PLAY || g.phase == PH_FLIGHT) && g.frameInHalf >= g.halfFrames && g.phase != PH_FLIGHT)
		end_half();
	emit(OP_END, 0, 0, 0, 0);
	return 1;
}

void S2M_EXPORT(Render)(void)
{
	int s, i, cx, cz;
#define CELL(p) (cx = (int)(((p).x + PITCH_X) * HM_X / (2.0f * PITCH_X + 1.0f)), \
	cz = (int)(((p).z + PITCH_Z) * HM_Z / (2.0f * PITCH_Z + 1.0f)), \
	(cx < 0 ? 0 : cx >= HM_X ? HM_X - 1 : cx) + (cz < 0 ? 0 : cz >= HM_Z ? HM_Z - 1 : cz) * HM_X)
	if (!g.active || g.phase == PH_DONE || g.phase == PH_SCENE) return;
	g.hmBall[CELL(g.ball)]++;
	for (s = 0; s < SIDE_NUM; ++s)
		for (i = 0; i < PLAYER_MAX; ++i) {
			int c = CELL(g.pos[s][i]);
			g.hmTeam[s][c]++;
			g.hmPlayer[s][i][c]++;
		}
#undef CELL
}

void S2M_EXPORT(GetMatch)(s2mMatchInfo *info)
{
	int s, i;
	uint32_t ms = g.halfFrames ? (uint32_t)((uint64_t)g.frameInHalf * 45u * 60u * 1000u / g.halfFrames) : 0;
	info->uFrame = g.frame;
	info->uMatchTimeMSec = ms + (g.half >= 1 ? 45u * 60u * 1000u : 0u);
	info->nHalf = g.half;
	info->eSetPlay = g.setplay;
	info->uScoreHome = g.result.aTeamStats[0].uScore;
	info->uScoreAway = g.result.aTeamStats[1].uScore;
	info->vBall.x = clamp16(g.ball.x); info->vBall.y = 0; info->vBall.z = clamp16(g.ball.z); info->vBall.padding = 0;
	for (s = 0; s < SIDE_NUM; ++s)
		for (i = 0; i < PLAYER_MAX; ++i) {
			Pos p = g.pos[s][i];
			Vec3 *v = &info->avPlayer[s * PLAYER_MAX + i];
			v->x = clamp16(p.x); v->y = 0; v->z = clamp16(p.z); v->padding = 0;
			/* facing the ball; 0 is +x, as S2MatchUnity.ToDeg reads it */
			info->afPlayerDir[s * PLAYER_MAX + i] = atan2f(-(g.ball.z - p.z), g.ball.x - p.x);
		}
}

void S2M_EXPORT(GetResult)(s2mResultData *result)
{
	if (g.phase != PH_DONE) finish();
	*result = g.result;
}

void S2M_EXPORT(Term)(void)
{
	g.active = 0;
}

static void heatmap(s2mHeatmapInfo *out, const uint32_t *cells)
{
	uint32_t max = 0;
	int c;
	for (c = 0; c < HM_X * HM_Z; ++c) if (cells[c] > max) max = cells[c];
	for (c = 0; c < HM_X * HM_Z; ++c) out->auValue[c] = (uint8_t)(max ? cells[c] * 255u / max : 0);
}

void S2M_EXPORT(GetBallHeatmap)(s2mHeatmapInfo *out) { heatmap(out, g.hmBall); }

void S2M_EXPORT(GetTeamHeatmap)(s2mHeatmapInfo *out, int side) { heatmap(out, g.hmTeam[side & 1]); }

void S2M_EXPORT(GetPlayerHeatmap)(s2mHeatmapInfo *out, int side, int no)
{
	if (no < 0 || no >= PLAYER_MAX) { memset(out, 0, sizeof(*out)); return; }
	heatmap(out, g.hmPlayer[side & 1][no]);
}

uint32_t S2M_EXPORT(GetAIQueue)(s2mAIQueueArray *queue)
{
	*queue = g.queue;
	return g.queue.num;
}
