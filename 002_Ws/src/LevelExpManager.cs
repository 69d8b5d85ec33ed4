/*
 * Turns a before-experience and a gained amount into level and gauge values using a
 * level-to-required-experience table. SetLevelExpInfo copies the table, records a cap in _expMax
 * and passes the amounts to UpdateParam, which clamps them to that cap. Calculate then runs
 * getLevel on the old and new totals and fills the public level and experience fields, which
 * GetExpGaugeRate turns into a 0..1 fill ratio. The table must be set before UpdateParam or
 * Calculate run, since the cap starts at 0 and an empty table makes Calculate skip every field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// ユーザー経験値に関する計算クラス
/// </summary>
public class LevelExpManager
{
    /// <summary>
    /// 獲得前の経験値
    /// </summary>
    private ulong _expBefore;
    /// <summary>
    /// 獲得経験値
    /// </summary>
    private ulong _expAdd;
    /// <summary>
    /// レベルマックス経験値
    /// </summary>
    private ulong _expMax;
    /// <summary>
    /// レベルリスト
    /// </summary>
    private Dictionary<uint, ulong> _levelExpList = new Dictionary<uint, ulong>();
    /// <summary>
    /// 現在のレベルがマックスか
    /// </summary>
    public bool isLevelMaxBefore;
    /// <summary>
    ///  経験値を足した後のレベルがマックスか
    /// </summary>
    public bool isLevelMaxAfter;
    /// <summary>
    /// 現在のレベル
    /// </summary>
    public uint levelBefore;
    /// <summary>
    /// 次レベル
    /// </summary>
    public uint levelNext;
    /// <summary>
    /// 加算レベル
    /// </summary>
    public uint levelAdd;
    /// <summary>
    /// 経験値を足した後のレベル
    /// </summary>
    public uint levelAfter;
    /// <summary>
    /// 経験値の最小値
    /// </summary>
    public ulong expMin;
    /// <summary>
    /// 経験値の最大値
    /// </summary>
    public ulong expMax;
    /// <summary>
    /// 現在の経験値
    /// </summary>
    public ulong expNow;
    /// <summary>
    /// 次の経験値
    /// </summary>
    public ulong expNext;
    /// <summary>
    /// 最小経験値から現在の経験値
    /// </summary>
    public ulong expPrevToNow;
    /// <summary>
    /// 現在の経験値から最大経験値
    /// </summary>
    public ulong expNowToNext;
    /// <summary>
    /// マックスレベルの経験値
    /// </summary>
    public ulong expLevelMax;
    /// <summary>
    /// レベルアップ時の次レベルのEXP
    /// </summary>
    public ulong expAddNext;

    /// <summary>
    /// Returns expPrevToNow over the span Ws.Util.USub gives for expMax and expMin, clamped to
    /// 0..1; a zero span returns 0 instead of dividing. Only meaningful after Calculate has filled
    /// these fields.
    /// </summary>
    public float GetExpGaugeRate()
    {
        var diff = Ws.Util.USub(expMax, expMin);
        if (diff == 0)
        {
            return 0f;
        }
        return Mathf.Clamp01((float)expPrevToNow / diff);
    }

    /// <summary>
    /// レベル数値の抽出
    /// </summary>
    public void SetLevelExpInfo(ulong expBefore, ulong expAdd, Dictionary<uint, ulong> levelExpList)
    {
        // The previous table is dropped, so each call replaces levels rather than merging them.
        _levelExpList.Clear();
        // レベルリストの作成
        if (levelExpList.Count >= 0)
        {
            foreach (var level in levelExpList)
            {
                // レベルに対する必要経験値
                _levelExpList[level.Key] = level.Value;
                // 最大EXPを記憶しておく
                _expMax = level.Value;
            }
        }
        // UpdateParam runs after the loop so its clamping uses the cap taken from this table.
        UpdateParam(expBefore, expAdd);
    }

    /// <summary>
    /// amf3から抜いてきた数値をSetする
    /// </summary>
    public void UpdateParam(ulong expBefore, ulong expAdd)
    {
        // Clamping example with a cap of 300: before 400 becomes 300 with nothing added; before
        // 250 plus 100 is cut by the next check to an add of 50.
        if (_expMax <= expBefore)
        {
            expBefore = _expMax;
            expAdd = 0;
        }
        if (_expMax < expBefore + expAdd)
        {
            expAdd = _expMax - expBefore;
        }
        // Nothing is computed here; Calculate reads these two stored values.
        _expBefore = expBefore;
        _expAdd = expAdd;
    }

    /// <summary>
    /// レベル取得.
    /// </summary>
    /// <returns>The level.</returns>
    /// <param name="exp">Exp.</param>
    /// <param name="levelMaxExp">Level max exp.</param>
    private uint getLevel(ulong exp, out ulong levelMaxExp, out bool isMaxLevel)
    {
        if (exp > _expMax) // レベルMAX以上の経験値は考慮せずカットオフ
        {
            exp = _expMax;
        }

        // Level 1 is the result when no entry's requirement is reached or the table is empty.
        uint level = 1;
        ulong levelMaxExpTemp = 0;
        // Walks the entries in enumeration order and stops at the first requirement above exp, so
        // the result is the last level whose requirement was met. With {1:0, 2:100, 3:300} and exp
        // 150, levels 1 and 2 pass and 300 stops the walk, giving level 2.
        foreach (var keyValue in _levelExpList)
        {
            uint levelLocal = keyValue.Key;
            ulong expForLevel = keyValue.Value;
            levelMaxExpTemp = expForLevel;
            if (exp < expForLevel)
            {
                break;
            }
            level = levelLocal;
        }
        // The highest key counts as max level; with the table above, exp 300 reaches level 3 and
        // reports max with levelMaxExp 300.
        uint lastLevel = _levelExpList.Count > 0 ? _levelExpList.Max(e => e.Key) : 1;
        if (level >= lastLevel)
        {
            levelMaxExp = levelMaxExpTemp;
            isMaxLevel = true;
        }
        else
        {
            // Below max the out value is 0, so callers should read it only when isMaxLevel is
            // true.
            levelMaxExp = 0;
            isMaxLevel = false;
        }
        return level;
    }

    /// <summary>
    /// 計算開始
    /// </summary>
    public void Calculate(System.Action callback = null)
    {
        if (_expBefore >= 0 && _expAdd >= 0 && _levelExpList.Count > 0)
        {
            // Both calls write expLevelMax; the after total is never lower, so whenever the before
            // level is max the after one is too, and the second value is the one kept.
            levelBefore = getLevel(_expBefore, out expLevelMax, out isLevelMaxBefore);
            levelAfter = getLevel(_expBefore + _expAdd, out expLevelMax, out isLevelMaxAfter);
            // At max level the next level stays equal to the current one, so the expMax lookup
            // uses a level that came from the table.
            levelNext = levelAfter + 1;
            if (isLevelMaxAfter)
            {
                levelNext = levelAfter;
            }

            // レベルの加算値
            levelAdd = levelAfter - levelBefore;
            // Worked example with {1:0, 2:100, 3:300}, before 50 and add 100: levels 1 then 2,
            // levelNext 3, levelAdd 1, expMin 100, expMax 300, expNow 150, expAddNext 100, expNext
            // 200, expPrevToNow 50, expNowToNext 150.
            expMin = levelNext - 1 > 0 ? _levelExpList[levelNext - 1] : 0; // 増加後に所持している経験値バーの最小値
            expMax = _levelExpList[levelNext]; // 増加後にレベルアップするのに必要な経験値が最大値
            expNow = _expBefore + _expAdd;
            // At max level the current value is pinned to the max level's requirement instead of
            // the raw sum.
            if (isLevelMaxBefore || isLevelMaxAfter)
            {
                expNow = expLevelMax;
            }
            expAddNext = expNow - _expBefore;

            expNext = expMax - expMin;
            expPrevToNow = expNow - expMin;
            expNowToNext = expMax - expNow;
        }
        // The callback runs even when the table is empty and no fields were updated.
        if (callback != null)
        {
            callback();
        }
    }
}
