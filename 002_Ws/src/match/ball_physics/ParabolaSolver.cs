using System;
using System.Diagnostics;

namespace match.ball_physics
{
  // とんでもなく長い数式


  class RigidBody
  {
    public float Mass = 0.430f;
  }


  class SphereCollision
  {
    public float Radius = 0.110f;
  }


  // 場のパラメータ
  class World
  {
    // 重力加速度
    public float Gravity = -9.80665f;

    // 反発係数
    public float Restitution = 0.8f;

    // 空気抵抗の係数
    public float K = 0.5f;

    // ボール-ワールドの摩擦係数
    public float M = 3;
  }


  /// <summary>
  /// 放物線状に飛ぶボールの移動量を計算するクラス
  /// </summary>
  [Serializable]
  class ParabolaSolver
  {
    // ==========================================
    #region Constants

    // 落下から転がりに遷移するときの速度しきい値
    const double GroundVelocityThreshold = 1.0; // [m/sec]

    // 跳ねながら転がり始めるまでの時間のしきい値 (小さくするとより計算量を小さくできますが、挙動がすこしずつ変わるかもしれません)
    const double GroundBoundTimeThreshold = 0.01; // [sec]

    // DO NOT EDIT
    // 計算エラー回避のため、これより小さくすべきでない
    const float MinTransitionTime = 0.001f; // [sec]

    #endregion
    // ==========================================
    #region Public Properties


    /// <summary>
    /// 現在位置
    /// </summary>
    public UnityEngine.Vector3 Pos { get; private set; }

    /// <summary>
    /// 現在のオリジナルクオータニオン
    /// </summary>
    public UnityEngine.Quaternion Rot { get { return m_currentRot; } }

    /// <summary>
    /// 接地中か?
    /// </summary>
    public bool Grounded { get { return m_isGround; } }

    /// <summary>
    /// 跳ね返ったことがあるか?
    /// </summary>
    public bool Bounded { get; private set; }

    /// <summary>
    /// 跳ね返った後のボールの速度ベクトルの長さ
    /// </summary>
    /// <value>跳ね返ったことが一度もなければ <c>0</c></value>
    public float BoundedSpeedMagnitude { get; private set; }

    /// <summary>
    /// 現在の速度
    /// </summary>
    public UnityEngine.Vector3 Velocity
    {
      get
      {
        var velocity = m_velocity;
        var dt = m_t - m_baseTime;
        if (m_isStopped) {
          return UnityEngine.Vector3.zero;
        }
        if (!m_isGround) {
          return CalcVelocityAtTime(velocity, dt);
        }
        // 接地中
        var rt = m_ma; // ロール中の減速強度
        var xzm = UnityEngine.Mathf.Sqrt(velocity.x * velocity.x + velocity.z * velocity.z);
        if (xzm > 0) {
          velocity.x -= (float)rt * dt * velocity.x / xzm;
          velocity.z -= (float)rt * dt * velocity.z / xzm;
        }
        return velocity;
      }
    }

    #endregion
    // ==========================================
    #region Public Methods ---------------------

    public ParabolaSolver() {
      m_isGround = true;
      m_isStopped = true;
    }


    /// <summary>
    /// 物理パラメータを指定して構築する。
    /// </summary>
    /// <param name="world">場の設定。書き込み禁止。</param>
    /// <param name="rigidBody">剛体情報。書き込み禁止。</param>
    /// <param name="collision">衝突情報。書き込み禁止。</param>
    public ParabolaSolver(World world, RigidBody rigidBody, SphereCollision collision) : this() {
      SetTarget(world, rigidBody, collision);
      SetTransform(UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
    }


    //////////////////////////////////////////////////
    // 以下の関数で設定を変更すると、次回更新時に reset() される


    // 物理パラメータを指定する
    public void SetTarget(World world, RigidBody rigidBody, SphereCollision collision)
    {
      m_dirty = true;
      m_world = world;
      m_rigidBody = rigidBody;
      m_collision = collision;
      m_ma = world.M / rigidBody.Mass;
      m_constantForce.y = world.Gravity;
    }


    // 初期位置を指定する
    public void SetTransform(UnityEngine.Vector3 pos, UnityEngine.Quaternion rot)
    {
      m_dirty = true;
      m_dirtyStartPos = true;
      m_startPos = pos;
      m_startRot = rot;
      m_currentPos = pos;
      m_currentRot = rot;
    }


    public void SetAngulerVelocity(UnityEngine.Vector3 axis, float velocity)
    {
      m_dirty = true;
      m_startRotationAxis = axis;
      m_startAngulerVelocity = velocity;
    }

    // 初速度を指定する
    public void SetVelocity(UnityEngine.Vector3 velocity)
    {
      m_dirty = true;
      m_startVelocity = velocity;
    }


    //////////////////////////////////////////////////
    // 演算なしでボールを移動させる
    

    public void MoveTo(UnityEngine.Vector3 pos) {
      m_basePos += (pos - m_currentPos);
    }


    //////////////////////////////////////////////////


    /// <summary>
    /// 物理演算をリセットする。
    /// </summary>
    void reset()
    {
      var r_ = m_collision.Radius;

      m_velocity = m_startVelocity;
      m_basePos = m_startPos;
      m_currentPos = m_basePos;

      m_baseRot = m_startRot;
      m_rotationAxis = m_startRotationAxis;
      m_angulerVelocity = m_startAngulerVelocity;
      m_currentRot = m_baseRot;

      m_baseTime = 0;
      m_t = 0;
      m_isStopped = false;

      if (m_startPos.y - r_ <= 0 && m_startVelocity.y < GroundVelocityThreshold) {
        // 初期状態で接地中

        m_isGround = true;
        m_nextGroundTime = 0;
        m_rollingStopTime = calcRollingStopTime(m_velocity);
        if (m_velocity.x * m_velocity.x + m_velocity.z * m_velocity.z <= 0) {
          m_isStopped = true;
        }
      }
      else {
        // 初期状態で空中
        // 次の着地時間を計算する

        m_isGround = false;
        m_nextGroundTime = (float)CalcTimeAtHeight(m_startVelocity.y, r_ - m_startPos.y);
      }
    }


    public void UpdateDelta(float deltaTime)
    {
      if (m_dirty) {
        m_dirty = false;

        if (m_dirtyStartPos) {
          m_dirtyStartPos = false;
        }
        else {
          // SetTransform せずに Pos が変更された時
          m_startPos = Pos;
          m_startRot = Rot;
        }
        reset();
      }

      Bounded = false;

      updateDelta(deltaTime);

      Pos = m_currentPos;
    }


    void updateDelta(float deltaTime) {
      // shortcuts

      var collision = m_collision;
      var r_ = collision.Radius;

      var velocity = m_velocity;
      var baseTime = m_baseTime;
      var basePos = m_basePos;

      var t = m_t;
      var nextTime = t + deltaTime;
      m_t = nextTime; // 時間を進める
      if (nextTime < 0) {
        nextTime = 0; // 計算エラー回避
      }
      var dt = nextTime - baseTime;

      if (dt < 0) {
        // 前計算よりも時間が戻ってしまった最悪のパターン
        // 手順は少々無駄だが、同じ計算をもういちど実行する
        reset();
        updateDelta(nextTime);
        return;
      }

      // 跳ねながら最初に着地する想定にかかる時間と移動量を計算する

      var isGround = m_isGround;

      if (!isGround) {
        // ボールは空中を飛んでいる
        var world = m_world;

        for (var tNextGround = m_nextGroundTime; ; tNextGround = m_nextGroundTime) {
          // ボールが跳ねて地面につくまでの取りうる時間の最小値
          var tEstRounce = t - baseTime;

          if (!(tEstRounce < tNextGround)) {
            break;
          }
          if (!(tNextGround <= dt)) {
            break;
          }

          // 計算開始時間
          baseTime += tNextGround;

          m_baseTime = baseTime;
          tEstRounce -= tNextGround;
          dt -= tNextGround;

          // ボールが跳ねて地面につくまでの移動量の計算
          var vectorRounce = CalcMovingVector(tNextGround, velocity);

          // ボールが跳ねて地面についたときの初期速度
          velocity = CalcVelocityAtTime(velocity, tNextGround);

          // ボールが跳ねて地面についたときの開始位置
          basePos += vectorRounce;
          basePos.y = r_;
          m_basePos = basePos;

          if (!Bounded) {
            Bounded = true;
            BoundedSpeedMagnitude = UnityEngine.Vector3.Magnitude(velocity);
          }

          // 跳ね返り
          if (velocity.y < 0) {
            velocity.y = -velocity.y * world.Restitution;
          }
          m_velocity = velocity;

          // 初速度のソリッドな回転に入るときのクオータニオン
          m_baseRot = UnityEngine.Quaternion.AngleAxis(m_angulerVelocity * tNextGround, m_rotationAxis) * m_baseRot;

          // 地面に着く直線速度 m_velocity の接線方向の回転
          m_rotationAxis = UnityEngine.Vector3.Normalize(new UnityEngine.Vector3(velocity.z, 0, -velocity.x));
          m_angulerVelocity = 180 * UnityEngine.Vector3.Magnitude(velocity) / (UnityEngine.Mathf.PI * collision.Radius);

          // ボールが跳ねて転がる状態になったか
          if (velocity.y < GroundVelocityThreshold) {
            isGround = true;
            m_isGround = isGround;
            m_rollingStopTime = calcRollingStopTime(velocity);
            break;
          }

          // もう一度、着地までにかかる時間を求める
          tNextGround = (float)CalcTimeAtHeight(velocity.y, 0);
          m_nextGroundTime = tNextGround;
          // 跳ねまわる残り時間がしきい値以下であれば、空中を跳ねている状態の計算を省略する
          if (tNextGround <= GroundBoundTimeThreshold) {
            isGround = true;
            m_isGround = isGround;
            m_rollingStopTime = calcRollingStopTime(velocity);
            break;
          }
        }
      }


      // 移動量と回転量の計算

      UnityEngine.Vector3 mv;

      if (!isGround) {
        // ボールは空中を飛んでいる
        mv = CalcMovingVector(dt, velocity);
      }
      else if (m_isStopped) {
        mv = UnityEngine.Vector3.zero;
      }
      else {
        if (dt >= m_rollingStopTime) {
          dt = m_rollingStopTime;
          m_isStopped = true;
        }
        // ボールは着地しころころ転がっている
        mv = CalcRollingVector(dt, velocity);
        if (m_isStopped) {
          m_basePos = mv + basePos;
        }
      }

      var currentPos = mv + basePos;
      if (currentPos.y < r_) {
        currentPos.y = r_;
      }
      m_currentPos = currentPos;


      if (!m_isStopped) {
        // 回転
        float angulerVelocity;
        if (!isGround) {
          angulerVelocity = m_angulerVelocity * dt;
        }
        else {
          var v = UnityEngine.Mathf.Sqrt(mv.x * mv.x + mv.z * mv.z);

          // 回転角度計算
          var diameterM = UnityEngine.Mathf.PI * collision.Radius;
          angulerVelocity = 180 * v / diameterM;
        }

        var qa = UnityEngine.Quaternion.AngleAxis(angulerVelocity, m_rotationAxis);
        qa *= m_baseRot;
        m_currentRot = qa;
      } 
    }


    float calcRollingStopTime(UnityEngine.Vector3 velocity)
    {
      var vx = velocity.x;
      var vz = velocity.z;
      var a = (float)m_ma;
      var xzMagnitude = UnityEngine.Mathf.Sqrt(vx * vx + vz * vz);
      return xzMagnitude / a;
    }

    #endregion
    // ==========================================
    #region Math Functions

    static double abs(double x)
    {
      return Math.Abs(x);
    }


    static double exp(double x)
    {
      return Math.Exp(x);
    }


    static double log(double x)
    {
      return Math.Log(x);
    }


    static double pow(double x, double y)
    {
      return Math.Pow(x, y);
    }


    static double sqrt(double x)
    {
      return Math.Sqrt(x);
    }


    static UnityEngine.Vector3 Vector(double x, double y, double z)
    {
      return new UnityEngine.Vector3((float)x, (float)y, (float)z);
    }

    #endregion
    // ==========================================
    #region Public Utility Functions

    // 特定時刻の移動量
    public UnityEngine.Vector3 CalcMovingVector(float targetTime, UnityEngine.Vector3 velocity)
    {
      if (targetTime <= 0) {
        return UnityEngine.Vector3.zero;
      }
      var k_ = m_world.K;
      var a1 = m_rigidBody.Mass;
      var t = targetTime;
      var v0 = velocity;
      var a0 = m_constantForce;
      var e = exp(-k_ * t / a1);

      var x = (a1 * (v0.x - a1 * a0.x / k_)) / k_ - (a1 * e * (v0.x - a1 * a0.x / k_)) / k_ + (a1 * a0.x * t) / k_;
      var y = (a1 * (v0.y - a1 * a0.y / k_)) / k_ - (a1 * e * (v0.y - a1 * a0.y / k_)) / k_ + (a1 * a0.y * t) / k_;
      var z = (a1 * (v0.z - a1 * a0.z / k_)) / k_ - (a1 * e * (v0.z - a1 * a0.z / k_)) / k_ + (a1 * a0.z * t) / k_;
      return Vector(x, y, z);
    }


    // 特定時刻の転がり中の移動量
    public UnityEngine.Vector3 CalcRollingVector(double targetTime, UnityEngine.Vector3 velocity)
    {
      var t = targetTime;
      var vx = velocity.x;
      var vz = velocity.z;
      var rt = m_ma;

      var xzm = UnityEngine.Mathf.Sqrt(vx * vx + vz * vz);
      if (xzm == 0) {
        return UnityEngine.Vector3.zero;
      }

      var xzl = xzm * t - rt * t * t / 2;

      var x = vx * xzl / xzm;
      var z = vz * xzl / xzm;
      return Vector(x, 0, z);
    }

    //////////////////////////////////////////////////
    // 落下のタイミング

    // 特定の高さにいる時刻 /////////////////////////////////

    /// <summary>
    /// 初速度と高さが分かっている状態で着地までにかかる時間を計算する
    /// ボールが球体であることを前提としている
    /// </summary>
    /// <returns>着地までにかかる時間 (秒)</returns>
    /// <param name="velocityY">Y軸方向の初速度</param>
    /// <param name="height">到達する高さ</param>
    double CalcTimeAtHeight(double velocityY, double height)
    {
      var v0y = velocityY;
      var h = height;

      // ニュートン法により決定する。

      // 第1引数に初期値 t を、
      // 第2引数に初速度 vy を、
      // 第3引数に高さ h を渡す
      // という形の関数を用意して calcHeightErrorAtHeight と定義する。
      // 任意の時刻 t をこの関数に渡すと、その時刻の高さと h との差が返ってくる。
      // ニュートン法とは、このような関数の入出力から、関数の値が 0 に限りなく近づくよう、
      // 引数 t の値を探索する方法である。
      // 探索にあたって、探索の指針となる導関数 calcHeightErrorDiffAtHeight もあらかじめ用意しておく。

      var estimated_time = 0.0d; // 計算結果
      if (v0y > 0) {
        // 探索ポイントの初期値は、速度 0 に至る時刻とする
        estimated_time = CalcTimeAtVelocity0(v0y);
        // ただし、探索範囲の絞りすぎはよくないので、探索ポイントの初期値は2倍に引き伸ばしておく
        estimated_time *= 2;
        // 2倍化により計算がおかしくなる値が入ったときの対策として、適当な値を置いておく
        if (estimated_time < 0) {
          estimated_time = 1;
        }
      }
      if (calcHeightErrorDiffAtHeight(estimated_time, v0y, h) == 0) {
        // calcHeightErrorDiffAtHeight の分母が 0 になることを回避
        estimated_time = 1;
      }
      var error = calcHeightErrorAtHeight(estimated_time, v0y, h);

      // 探索を開始する。最大 10 回で打ち切る。
      for (var i = 0; i < 10; i++) {
        // ニュートン法で次の探索ポイントを見つける
        var eta = calcHeightErrorDiffAtHeight(estimated_time, v0y, h);
        if (eta == 0) {
          break;
        }
        var cur = calcHeightErrorAtHeight(estimated_time - error / eta, v0y, h);
        if (error - cur == 0) {
          break;
        }
        var delta = eta * (error - cur);
        // 探索が発散するとき
        if (Double.IsInfinity(delta)) {
          break;
        }
        estimated_time -= error * error / delta;
        error = calcHeightErrorAtHeight(estimated_time, v0y, h);
        // 探索探索ポイントが適切な精度に達したとき
        if (abs(error) < 0.001) {
          break;
        }
      }

      if (estimated_time < 0) {
        // 計算結果が時間として不適切な値になったとき
        estimated_time = 0;
      }

      return estimated_time;
    }

    // CalcTimeAtHeight で定義される、ニュートン法に用いられる関数
    // 単位時間 t で移動した距離と、目標とする距離 h との差分を計算する
    double calcHeightErrorAtHeight(double t, double vy, double h)
    {
      var k = m_world.K;
      var m_ = m_rigidBody.Mass;
      var g = m_constantForce.y;

      var y = m_ * ((vy - m_ * g / k)) / k - (m_ * ((vy - m_ * g / k))) * exp((-k) * t / m_) / k + m_ * g * t / k - h;
      if (Double.IsInfinity(y)) {
        return 0;
      }
      return y;
    }

    // CalcTimeAtHeight で定義される、ニュートン法に用いられる微分
    // CalcTimeAtHeight で定義された関数を、時間で微分したものである。
    double calcHeightErrorDiffAtHeight(double t, double vy, double h)
    {
      var k = m_world.K;
      var m_ = m_rigidBody.Mass;
      var g = m_constantForce.y;

      var der = exp(-(k * t / m_)) * (vy - g * m_ / k) + g * m_ / k;
      return der;
    }


    // 速度が 0 に至る時刻 /////////////////////////////////////

    /// <summary>
    /// Y軸方向の速度がゼロになる時間を求める
    /// </summary>
    double CalcTimeAtVelocity0(double velocityY)
    {
      var k = m_world.K;
      var m = m_rigidBody.Mass;
      var g0 = m_constantForce.y;
      var vy0 = velocityY;

      var v1 = 1 - k * vy0 / (g0 * m);
      double t;
      if (v1 <= 0) {
        // 理論上は算出できないが、ごくまれに入る入力で、0が入る
        // 計算エラー回避のため、これを通すようにしている
        t = 0;
      }
      else {
        t = m * log(v1) / k;
      }
      return t;
    }


    // 特定の時刻における速度 /////////////////////////////////

    UnityEngine.Vector3 CalcVelocityAtTime(UnityEngine.Vector3 velocity, double targetTime)
    {
      var k = m_world.K;
      var m = m_rigidBody.Mass;
      var t = targetTime;
      var g = m_constantForce;
      var vx0 = velocity.x;
      var vy0 = velocity.y;
      var vz0 = velocity.z;

      double vx, vy, vz;
      var exped = exp(-k * t / m);
      vx = (exped * (vx0 - g.x * m / k) + (g.x * m / k));
      vy = (exped * (vy0 - g.y * m / k) + (g.y * m / k));
      vz = (exped * (vz0 - g.z * m / k) + (g.z * m / k));

      return Vector(vx, vy, vz);
    }


    //////////////////////////////////////////////////
    // 初速度の計算


    // 特定の時刻に特定の場所に放物線状に落ちる速度を計算する
    public UnityEngine.Vector3 CalcMovingVelocityOnTime(UnityEngine.Vector3 moveFrom, UnityEngine.Vector3 moveTo, float targetTime)
    {
      var collision = m_collision;
      var r_ = collision.Radius;
      if (moveFrom.y < r_) {
        moveFrom.y = r_;
      }
      if (moveTo.y < r_) {
        moveTo.y = r_;
      }
      return calcMovingVelocityOnTime(moveTo - moveFrom, targetTime);
    }


    // 特定の時刻に特定の場所に放物線状に落ちる速度を計算する
    UnityEngine.Vector3 calcMovingVelocityOnTime(UnityEngine.Vector3 targetPos, float targetTime)
    {
      var k_ = m_world.K;
      var a1 = m_rigidBody.Mass;
      var a0 = m_constantForce;
      double t = targetTime;
      var tp = targetPos;

      // ゼロ時間経過により計算が破滅する例外処理
      if (t < MinTransitionTime) {
        t = MinTransitionTime;
      }
      var e = exp(-k_ * t / a1);

      var v0x = -(k_ * k_ * (tp.x) - (a0.x) * k_ * a1 * t + (1 - e) * (a0.x) * a1 * a1) / ((e - 1) * k_ * a1);
      var v0y = -(k_ * k_ * (tp.y) - (a0.y) * k_ * a1 * t + (1 - e) * (a0.y) * a1 * a1) / ((e - 1) * k_ * a1);
      var v0z = -(k_ * k_ * (tp.z) - (a0.z) * k_ * a1 * t + (1 - e) * (a0.z) * a1 * a1) / ((e - 1) * k_ * a1);
      return Vector(v0x, v0y, v0z);
    }

    public UnityEngine.Vector3 CalcRollingVelocityOnTime(UnityEngine.Vector3 moveFromXZ, UnityEngine.Vector3 moveToXZ, float targetTime)
    {
      return calcRollingVelocityOnTime(moveToXZ - moveFromXZ, targetTime);
    }


    UnityEngine.Vector3 calcRollingVelocityOnTime(UnityEngine.Vector3 targetPosXZ, float targetTime)
    {
      double t = targetTime;
      var rt = m_ma;
      double tpx = targetPosXZ.x;
      double tpz = targetPosXZ.z;

      if (t < MinTransitionTime) {
        t = MinTransitionTime;
      }
      var dist = sqrt(tpx * tpx + tpz * tpz);
      if (dist == 0) {
        return UnityEngine.Vector3.zero;
      }

      var length = (t * t * rt + 2 * dist) / (2 * t);
      var v0x = targetPosXZ.x * length / dist;
      var v0z = targetPosXZ.z * length / dist;
      return Vector(v0x, 0, v0z);
    }

    #endregion
    // =================================================
    #region Debug Utility Functions

    [Conditional("DEBUG")]
    void CHECK(double value, string format, params object[] args)
    {
    }

    #endregion
    // =================================================
    #region Fields

    World m_world;

    RigidBody m_rigidBody;

    SphereCollision m_collision;

    // 基本物理状態 -----------------------------

    bool m_dirty;
    bool m_dirtyStartPos;

    UnityEngine.Vector3 m_startVelocity;
    UnityEngine.Vector3 m_startPos;


    UnityEngine.Vector3 m_velocity;
    UnityEngine.Vector3 m_basePos;
    UnityEngine.Vector3 m_currentPos;

    UnityEngine.Quaternion m_startRot;
    UnityEngine.Vector3 m_startRotationAxis;
    float m_startAngulerVelocity;

    UnityEngine.Quaternion m_baseRot;
    UnityEngine.Vector3 m_rotationAxis;
    float m_angulerVelocity;
    UnityEngine.Quaternion m_currentRot;

    float m_baseTime;
    float m_t;

    float m_nextGroundTime;
    bool m_isGround;
    // 着地してからボールが止まるまでの時間
    float m_rollingStopTime;


    // ------------------------------------------
    // 物理パラメータ等


    // ボールのロール中の減速度 (摩擦係数 / 質量)
    // Parabola 計算中は定数
    double m_ma;

    // 定数力ベクトル
    UnityEngine.Vector3 m_constantForce;

    #endregion
    // ==========================================


    // ボールが停止するまでは true
    bool m_isStopped;
  }
} // namespace match.ball_physics
