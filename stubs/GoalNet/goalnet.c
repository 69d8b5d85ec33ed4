/* Stand-in for the native goal-net library ("goalnet") that model3d/GoalNet.cs imports: the back of
 * a goal net as a grid of vertices behind the goal line; an impulse at the ball pushes the nearby
 * vertices in or out, and each vertex springs back to rest with damping. */
#include <math.h>
#include <string.h>

#define NX 17                     /* vertices across the goal mouth (z) */
#define NY 7                      /* vertices up the net (y) */
#define NV (NX * NY)
#define NI ((NX - 1) * (NY - 1) * 6)

static const float NetX = 54.5f;  /* back of the net, 2 m behind the goal line */
static const float HalfWidth = 3.66f, Height = 2.44f;
static const float Stiffness = 60.0f, Damping = 6.0f, Push = 3.0f, Rest = 0.001f;

typedef struct { float x, y, z; } Vec3;
typedef struct { float s, t; } Vec2;

static float disp[NV], vel[NV];

static Vec3 restPos(int i)
{
	Vec3 p = { NetX, Height * (i / NX) / (NY - 1), -HalfWidth + 2 * HalfWidth * (i % NX) / (NX - 1) };
	return p;
}

void MatchGoalNetReset(void) { memset(disp, 0, sizeof disp); memset(vel, 0, sizeof vel); }
void MatchGoalNetInit(void) { MatchGoalNetReset(); }
void MatchGoalNetQuit(void) { MatchGoalNetReset(); }

int MatchGoalNetIsMoving(void)
{
	for (int i = 0; i < NV; ++i)
		if (fabsf(disp[i]) > Rest || fabsf(vel[i]) > Rest) return 1;
	return 0;
}

void MatchGoalNetUpdateDelta(float dt)
{
	for (int i = 0; i < NV; ++i) {
		vel[i] += (-Stiffness * disp[i] - Damping * vel[i]) * dt;
		disp[i] += vel[i] * dt;
	}
}

/* Pushes the vertices within reach of the ball (its radius plus one grid cell) along x, outwards
 * (sign +1) or inwards (sign -1), the nearest the most. */
static void impulse(float y, float z, float r, float sign)
{
	float reach = r + 2 * HalfWidth / (NX - 1);
	for (int i = 0; i < NV; ++i) {
		Vec3 p = restPos(i);
		float d = sqrtf((p.y - y) * (p.y - y) + (p.z - z) * (p.z - z));
		if (d < reach) vel[i] += sign * Push * (1 - d / reach);
	}
}

void MatchGoalNetImpulseIn(float x, float y, float z, float r) { impulse(y, z, r, 1); }
void MatchGoalNetImpulseOut(float x, float y, float z, float r) { impulse(y, z, r, -1); }

int MatchGoalNetGetNetVertexCount(void) { return NV; }
int MatchGoalNetGetNetIndexCount(void) { return NI; }

void MatchGoalNetGetNetVertices(Vec3 *out)
{
	for (int i = 0; i < NV; ++i) {
		out[i] = restPos(i);
		out[i].x += disp[i];
	}
}

void MatchGoalNetGetNetST(Vec2 *out)
{
	for (int i = 0; i < NV; ++i) {
		out[i].s = (float)(i % NX) / (NX - 1);
		out[i].t = (float)(i / NX) / (NY - 1);
	}
}

void MatchGoalNetGetNetIndices(unsigned short *out)
{
	int n = 0;
	for (int y = 0; y < NY - 1; ++y)
		for (int x = 0; x < NX - 1; ++x) {
			unsigned short a = y * NX + x, b = a + 1, c = a + NX, d = c + 1;
			out[n++] = a; out[n++] = c; out[n++] = b;
			out[n++] = b; out[n++] = c; out[n++] = d;
		}
}
