/*
 * Wraps an ExpGaugeObj to play an experience gain animation with a level label, a remaining
 * experience text and a looping gauge sound. SetParam passes the start and added experience to the
 * gauge and hooks its update callback to UpdateUserExpText. Setup starts the gauge's Init
 * coroutine. Play runs the gauge animation and records LevelBefore and LevelAfter when it ends.
 * While Play runs, an update that reaches a new level calls the level up callback, and every
 * update calls the update callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class TBnxGaugeObj : MonoBehaviour
{
    [SerializeField]
    private ExpGaugeObj _expGauge = null;

    [SerializeField]
    private SwitchRestValue _restExp = null;

    [SerializeField]
    private Text _levelText = null;


    // 演出中のレベル (獲得EPが正で入った時用)
    private uint _currentLevel;

    // プレイヤレベルのマックス
    private uint _maxLevel;

    // レベル更新時の処理 (獲得EPが正で入った時用 切断時などは考慮外)
    private Action<uint> _levelUpCallback;

    private Action<TBnxGaugeObj> _updateCallback;

    // ゲージSE
    private int _seGaugeId;

    // レベル管理用
    public LevelExpManager LvExpManager
    {
        get { return _expGauge.level_exp_manager; }
    }

    // 演出前レベル
    public uint LevelBefore { get; private set; }

    // 演出後レベル
    public uint LevelAfter { get; private set; }

    // レベルテキストのフォーマット
    public string LevelFormat { get; set; }

    // 演出中フラグ
    public bool IsPlaying { get; private set; }


    private void Awake()
    {
        // 初期値
        LevelFormat = "Lv.{0}";
    }

    private void OnDestroy()
    {
        stopGaugeSe();
    }

    public void SetParam(ulong startExp, ulong addExp, Dictionary<uint, ulong> expDic = null, uint maxLevel = 0)
    {
        IsPlaying = false;

        _maxLevel = maxLevel;

        _expGauge.SetData(startExp, addExp, expDic);
        _expGauge.SetCallback(() => {
            UpdateUserExpText();
        });
    }

    public void Setup()
    {
        StartCoroutine(_expGauge.Init());
    }

    public void UpdateUserExpText()
    {
        var mgr = _expGauge.level_exp_manager;

        // At or above a non-zero _maxLevel the text is 0. A _maxLevel of 0 means no cap, so the
        // text is expNext minus expPrevToNow; for example, 100 - 40 gives 60.
        _restExp.text = _maxLevel != 0 && _maxLevel <= mgr.levelAfter ? "0" : (mgr.expNext - mgr.expPrevToNow).ToString();

        if (_levelText != null)
        {
            _levelText.text = string.Format(LevelFormat, mgr.levelAfter);
        }

        // 更新途中の処理の場合
        if (IsPlaying)
        {
            // レベルが上がったら
            if (_levelUpCallback != null && _currentLevel != mgr.levelAfter)
            {
                _currentLevel = mgr.levelAfter;
                _levelUpCallback(_currentLevel);
            }

            if (_updateCallback != null)
            {
                _updateCallback(this);
            }
        }
    }

    public void SetLevelUpCallback(Action<uint> callback)
    {
        _levelUpCallback = callback;
    }

    public void SetUpdateCallback(Action<TBnxGaugeObj> callback)
    {
        _updateCallback = callback;
    }

    /// <summary>
    /// ゲージ演出
    /// </summary>
    public IEnumerator Play()
    {
        LevelExpManager mng = _expGauge.level_exp_manager;

        _currentLevel = mng.levelBefore;

        IsPlaying = true;

        playGaugeSe();

        yield return _expGauge.Play();

        stopGaugeSe();

        // LevelBefore and LevelAfter are set only after Play finishes, so they hold 0 before the
        // first run.
        IsPlaying = false;

        // レベルを保存
        LevelBefore = mng.levelBefore;
        LevelAfter = mng.levelAfter;
    }

    private void playGaugeSe()
    {
        _seGaugeId = USnd.AudioManager.Play(SoundManager.SE_LEVEL_GUAGE_LOOP, -1f);
    }

    private void stopGaugeSe()
    {
        // An id of 0 means no sound is playing, so repeated stops, including the one in OnDestroy,
        // do nothing.
        if (_seGaugeId != 0)
        {
            USnd.AudioManager.Stop(_seGaugeId, -1f);
            _seGaugeId = 0;
        }
    }
}
