/*
 * Keeps a header bar in step with the user's data. While the object is active in the hierarchy,
 * Update reads the clock, the level and experience, and the PB, GP and BP counters from
 * WorkData.Work.User each frame, then writes them into Text, Slider and icon objects. Each refresh
 * method remembers the last value it showed and returns early when nothing changed, so text is
 * only rewritten on a change. Start must run first, because it builds the level table and the
 * five-icon array used later. Two static flags, IsHome and IsShowPb, are set from outside and
 * choose which tap areas are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System.Collections.Generic;

public class HeaderRoot : MonoBehaviour
{
	public GameObject _objBt1On;
	public GameObject _objBt2On;
	public GameObject _objBt3On;
	public GameObject _objBt4On;
	public GameObject _objBt5On;

	public GameObject _objExpBalloon;
	public GameObject _objTapExpMyPage;
	public GameObject _objTapExp;
	public GameObject _objTapPbMyPage;
	public GameObject _objTapPb;
	public GameObject _objTapPbImage;
	
	public Text	_txtNowLv;
	public Text	_txtNextLvExp;
	public Text	_txtPbNum;
	public Text	_txtNowGc;
	public Text _txtGcMax;
	public Text _txtGcTime;
	public Text _txtBtTime;
	public Text _txtTime;
	
	public Text _txtNextLvExpSmall;
	
	public Slider _sldExp;
	
	private LevelExpManager _levelExpMng;
	/// <summary>
	/// Maps each user level to its required experience and is filled from MasterData.UserLevel in
	/// Start; a duplicate level in that data would make Dictionary.Add throw.
	/// </summary>
	private Dictionary<uint, ulong> _levelExpList;
	/// <summary>
	/// The five BP icons in display order; updateBP lights icon i when i is below the current BP.
	/// </summary>
	private GameObject[] _bpObjs;
	private ulong _expValue;
	private uint _levelValue;
    /// <summary>
    /// Read by changeTapArea on every Update, so a change takes effect on the next frame while the
    /// header is active.
    /// </summary>
    public static bool IsShowPb { get; set; }
    public static bool IsHome { get; set; }
    /// <summary>
    /// Last seen copies of IsShowPb and IsHome; changeTapArea only touches the tap objects when a
    /// static flag differs from its copy.
    /// </summary>
    private bool _bShowPb;
    private bool _bHomePrev;
    /// <summary>
    /// Used by updateGP: the first color applies when GP exceeds twice GpMax, the second when it
    /// exceeds GpMax alone.
    /// </summary>
    private readonly Color32 COL_GP_LIMIT_OVER = new Color32(0, 0xff, 0xde, 0xff);
    private readonly Color32 COL_GP_OVER =  new Color32(0xe6, 0xd2, 0x18, 0xff);
    
    /// <summary>
    /// Sentinel starting values far outside the usual range, so the first comparison in each update
    /// method fails and the display is filled.
    /// </summary>
    private int _timeHourValue = int.MinValue;
    private int _timeMinuteValue = int.MinValue;
    private uint _pbValue = uint.MaxValue;
    private uint _gpValue = uint.MaxValue;
    private int _gpMinValue = int.MinValue;
    private int _gpSecValue = int.MinValue;
    private uint _bpValue = uint.MaxValue;
    private int _bpMinValue = int.MinValue;
    private int _bpSecValue = int.MinValue;

    private void Start()
    {
        // Builds the level table and hands it to LevelExpManager with zero starting values;
        // updateUserLevelAndExp later feeds in the live experience through UpdateParam.
        _levelExpList = new Dictionary<uint, ulong>();
        foreach (MasterUserLevel level_data in MasterData.UserLevel)
        {
            _levelExpList.Add(level_data.UserLevel, level_data.ReqUserExp);
        }

        _expValue = 0;
        _levelExpMng = new LevelExpManager();
        _levelExpMng.SetLevelExpInfo(0, 0, _levelExpList);

        // Order matters: updateBP lights a leading run of this array, so index 0 is the first icon
        // lit.
        _bpObjs = new GameObject[] { _objBt1On, _objBt2On, _objBt3On, _objBt4On, _objBt5On };
    }

    /// <summary>
    /// Only hour and minute are cached, so the clock text is rebuilt once per minute; the JST time
    /// is converted with WTTime.TransLocal and then formatted as 24-hour HH:mm.
    /// </summary>
    void updateTime(System.DateTime nowDt) {
        if (nowDt.Hour == _timeHourValue && nowDt.Minute == _timeMinuteValue) {
            return;
        }
        _timeHourValue = nowDt.Hour;
        _timeMinuteValue = nowDt.Minute;
        _txtTime.text = WTTime.TransLocal(nowDt).ToString("HH:mm");
    }
    
    void updateUserLevelAndExp() {
        uint level = WorkData.Work.User.Level;
        ulong exp = WorkData.Work.User.Exp;
        if (level == _levelValue && exp == _expValue) {
            return;
        }
        _levelValue = level;
        _expValue = exp;
        
        _txtNowLv.text = level.ToString();
            
        // The manager works out the bar's range and the experience left to the next level from the
        // cumulative exp and the level table given in Start.
        _levelExpMng.UpdateParam(exp, 0);
        _levelExpMng.Calculate();
        string nextLevel = string.Format(TextResources.GetText("TXT_MY__00005"), _levelExpMng.expNowToNext.ToString());

        _txtNextLvExp.text = nextLevel;

        _txtNextLvExpSmall.text = string.Format(TextResources.GetText("TXT_MY__00015"), _levelExpMng.expNowToNext.ToString());
            
        // The small remaining-exp label shows only when fewer than 10000 points remain to the next
        // level.
        _txtNextLvExpSmall.gameObject.SetActive(_levelExpMng.expNowToNext < 10000);
            
        _sldExp.minValue = _levelExpMng.expMin;
        _sldExp.maxValue = _levelExpMng.expMax;
        
        _sldExp.value = _levelExpMng.expNow;
    }
    
    void updatePB() {
        uint pb = WorkData.Work.User.Pb;
        if (pb == _pbValue) {
            return;
        }
        _pbValue = pb;
        _txtPbNum.text = pb.ToString();
    }
    
    void updateGP(System.DateTime nowDt) {
        uint gp = ExUserWork.GetNowGp(WorkData.Work.User, nowDt);
        if (gp == _gpValue) {
            return;
        }
        _gpValue = gp;
        uint gpMax = WorkData.Work.User.GpMax;
        // Example with GpMax 100: a GP of 250 gets the limit-over color, 150 gets the over color,
        // and 100 or less stays white.
        if (gp > gpMax * 2) {
            _txtNowGc.color = COL_GP_LIMIT_OVER;
        } else if (gp > gpMax) {
            _txtNowGc.color = COL_GP_OVER;
        } else {
            _txtNowGc.color = Color.white;
        }
        _txtNowGc.text = gp.ToString();
        _txtGcMax.text = "/" + gpMax.ToString();
        // The refill timer shows only below GpMax; updateGPTime checks this active state, so
        // updateGP must run before it in the same frame.
        _txtGcTime.gameObject.SetActive( gp < gpMax );
    }
    
    void updateGPTime(System.DateTime nowDt) {
        if (_txtGcTime.gameObject.activeSelf) {
            int minutes;
            int seconds;
            ExUserWork.GetNextGpTime(WorkData.Work.User, nowDt, out minutes, out seconds);
            // Minutes and seconds are fetched only to detect a change; the text itself comes from
            // the formatting overload, so 4 and 5 give 4:05.
            if (minutes == _gpMinValue && seconds == _gpSecValue) {
                return;
            }
            _gpMinValue = minutes;
            _gpSecValue = seconds;
            _txtGcTime.text = ExUserWork.GetNextGpTime(WorkData.Work.User, nowDt, "{0}:{1:D2}");
        }
    }
    
    void updateBP(System.DateTime nowDt) {
        uint bp = ExUserWork.GetNowBp(WorkData.Work.User, nowDt);
        if (bp == _bpValue) {
            return;
        }
        _bpValue = bp;
        for (int i = 0; i < _bpObjs.Length; i++) {
            // With a BP of 3, icons 0 to 2 are on and 3 and 4 are off; the timer shows while BP is
            // below 5, the number of icons.
            _bpObjs[i].SetActive(i < bp);
        }
        _txtBtTime.gameObject.SetActive( bp < 5 );
    }
    
    void updateBPTime(System.DateTime nowDt) {
        if (_txtBtTime.gameObject.activeSelf) {
            int minutes;
            int seconds;
            ExUserWork.GetNextBpTime(WorkData.Work.User, nowDt, out minutes, out seconds);
            if (minutes == _bpMinValue && seconds == _bpSecValue) {
                return;
            }
            _bpMinValue = minutes;
            _bpSecValue = seconds;
            _txtBtTime.text = ExUserWork.GetNextBpTime(WorkData.Work.User, nowDt);
        }
    }

    /// <summary>
    /// Call order: tap areas, clock, level, then each counter before its timer, because a timer's
    /// visibility is set by its counter's update.
    /// </summary>
    private void Update()
    {
        if(this.gameObject.activeInHierarchy) {
            changeTapArea();

            var nowDt = Ws.WTTime.GetNowJST();
            updateTime(nowDt);

            updateUserLevelAndExp();

            updatePB();
            updateGP(nowDt);
            updateGPTime(nowDt);
            updateBP(nowDt);
            updateBPTime(nowDt);
        }
    }

    /// <summary>
    /// The exp balloon stays open while the level area is pressed and closes on release or when the
    /// pointer leaves.
    /// </summary>
    public void onLvPointerDown()
    {
        _objExpBalloon.SetActive(true);
    }

    public void onLvPointerExit()
    {
        _objExpBalloon.SetActive(false);
    }

    public void onLvPointerUp()
    {
        _objExpBalloon.SetActive(false);
    }

    public void onClickPbButton()
    {
        // Plays the confirm sound and moves ahead to the PBStorePurchase scene.
        USnd.AudioManager.Play(SoundManager.SE_OK);
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "PBStorePurchase");
    }

    public void changeTapArea()
    {
        // The PB tap objects follow IsHome only while IsShowPb is set; otherwise all three are
        // hidden.
        if( this._bHomePrev != HeaderRoot.IsHome || this._bShowPb != HeaderRoot.IsShowPb )
        {
            this._bHomePrev = HeaderRoot.IsHome;
            this._bShowPb = HeaderRoot.IsShowPb;
            this._objTapExpMyPage.SetActive( HeaderRoot.IsHome);
            this._objTapExp.SetActive( !HeaderRoot.IsHome);

            if( HeaderRoot.IsShowPb )
            {
                this._objTapPbMyPage.SetActive( HeaderRoot.IsHome);
                this._objTapPb.SetActive( !HeaderRoot.IsHome);
                this._objTapPbImage.SetActive( true);
            }else
            {
                this._objTapPbMyPage.SetActive( false);
                this._objTapPb.SetActive( false);
                this._objTapPbImage.SetActive( false);
            }

        }
    }
}
