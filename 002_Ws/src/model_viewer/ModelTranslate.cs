/*
 * Turns touch gestures into changes to one model's local transform: one finger rotates once it has
 * dragged more than 10 pixels, two fingers pinch to scale, and three or more move the model. The
 * gesture code updates the stored position, angle and scale, and the end of each input pass copies
 * all three onto the object, so these fields hold the model's state rather than the transform.
 * Init sets the starting values that Reset restores, and SetActiveFlg pauses input handling.
 * Belly, Head and Root search the model's hierarchy by name to find camera targets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace model_viewer
{
    // モデル表示：タッチ処理
    // 移動：3本指
    // 回転：1本指（スワイプ
    // スケール：2本指、片方を固定でもう片方で閉じる広げる
    public class ModelTranslate : MonoBehaviour
    {
        private GameObject mObject;

        public bool IsActive
        {
            get { return mIsActive; }
        }

        public GameObject Object
        {
            get
            {
                return mObject;
            }
            set
            {
                mObject = value;
            }
        }

        readonly string BellyName = "sk_belly";
        public GameObject Belly
        {
            get
            {
                // Walks every descendant depth-first on each read and returns the first one with
                // this name, or null when none matches.
                var list = GetChildren( Object );
                if ( list.Any( ( obj ) => ( obj.name == BellyName ) ) ) { return list.Find( ( obj ) => ( obj.name == BellyName ) ); }
                else { return null; }
            }
        }


        readonly string HeadName = "sk_head";
        public GameObject Head
        {
            get
            {
                var list = GetChildren( Object );
                if ( list.Any( ( obj ) => ( obj.name == HeadName ) ) ) { return list.Find( ( obj ) => ( obj.name == HeadName ) ); }
                else { return null; }
            }
        }

        readonly string RootName = "root_main";
        public GameObject Root
        {
            get
            {
                var list = GetChildren( Object );
                if ( list.Any( ( obj ) => ( obj.name == RootName ) ) ) { return list.Find( ( obj ) => ( obj.name == RootName ) ); }
                else { return null; }
            }
        }

        // 移動変数
        bool isTranslate;

        // 回転変数
        bool isRotate;

        // ロール回転値
        readonly float RollLimit = 85.0f;
        /// <summary>
        /// Fraction between the forward and backward pitch limits. 0.5 sits midway, and the value
        /// carries over from one roll drag to the next.
        /// </summary>
        float mRollRate = 0.5f;

        // スケール変数
        bool isScale;

        Vector3 mInitPosition;
        Vector3 mInitEulerAngle;
        Vector3 mInitScale;

        Vector3 mPosition;
        Vector3 mEulerAngle;
        Vector3 mScale;

        public Vector3 Position
        {
            get
            {
                return mPosition;
            }
        }

        public Vector3 EulerAngle
        {
            get
            {
                return mEulerAngle;
            }
        }

        public Vector3 Scale
        {
            get
            {
                return mScale;
            }
        }

        // 再利用用の座標
        Vector3 BeforePosition { get; set; }
        Vector3 BeforePosition1 { get; set; }

        /// <summary>
        /// Position of the last touch in the touch array, so it is only valid while at least one
        /// finger is down.
        /// </summary>
        Vector3 CurrentPosition
        {
            get
            {
                var work = Input.touches[Input.touchCount - 1].position;
                var pos = new Vector3( work.x, work.y, 0f );
                return pos;
            }
        }

        Vector3 mStartTouch;

        /// <summary>
        /// Set when the first one-finger touch is recorded, and cleared only when no finger is
        /// down.
        /// </summary>
        bool mIsTouchStarted;

        bool mIsRoll;
        public bool IsRoll
        {
            get
            {
                return mIsRoll;
            }
            set
            {
                mIsRoll = value;
            }
        }

        /// <summary>
        /// Pitch end points for roll mode, built from the current yaw and roll when a rotate drag
        /// begins.
        /// </summary>
        Quaternion mRollS;
        Quaternion mRollE;

        bool mIsActive = true;

        // 座標設定
        public void Init( Vector3 pos, Vector3 angle, Vector3 scale )
        {
            // Call this before the object is assigned, because once it is, every active input pass
            // writes these live values onto it.
            mPosition = mInitPosition = pos;
            mEulerAngle = mInitEulerAngle = angle;
            mScale = mInitScale = scale;
        }

        public void SetActiveFlg(bool isActive)
        {
            mIsActive = isActive;
        }

        public void Reset()
        {
            // Clears the gesture modes and returns roll to midway even when no object is set; the
            // transform is restored only when one is.
            isTranslate = isRotate = isScale = false;

            mRollRate = 0.5f;

            if ( !mObject ) { return; }
            mObject.transform.localPosition = mPosition = mInitPosition;
            mObject.transform.localEulerAngles = mEulerAngle = mInitEulerAngle;
            mObject.transform.localScale = mScale = mInitScale;
        }

        void Update()
        {
            if ( !mIsActive ) { return; }
            UpdateInput();
        }

        void UpdateInput()
        {
            if ( mObject == null ) { return; }
            switch( Input.touchCount )
            {
                case 0:
                    // 何もタッチされていない
                    isTranslate = isScale = isRotate = false;
                    mIsTouchStarted = false;
                    break;
                case 1:
                    // 1本指で回転

                    if ( !mIsTouchStarted )
                    {
                        // The start point serves only as the reference for the 10-pixel threshold
                        // below.
                        mStartTouch = Input.touches[0].position;
                        mIsTouchStarted = true;
                    }
                    else
                    {
                        if ( isRotate )
                        {
                            // 回転モード
                            if ( IsRoll )
                            {
                                var diff = CurrentPosition - BeforePosition;
                                // Vertical movement shifts the pitch fraction: a 170-pixel upward
                                // drag adds 170 / 170 × 0.33 = 0.33, and the result is clamped to
                                // 0 to 1.
                                mRollRate += (diff.y / ( RollLimit * 2f )) * 0.33f;
                                mRollRate = Mathf.Clamp01( mRollRate );
                                // A rate of 0 gives pitch +85 degrees and a rate of 1 gives -85.
                                var euler = Quaternion.Lerp( mRollS, mRollE, mRollRate );
                                mEulerAngle = euler.eulerAngles;
                                BeforePosition = CurrentPosition;
                            }
                            else
                            {
                                var diff = CurrentPosition - BeforePosition;
                                // Yaw follows horizontal drag at one degree per pixel, starting
                                // from the object's current angles; a 20-pixel drag to the right
                                // turns it -20 degrees about Y.
                                var euler = mObject.transform.localEulerAngles;
                                euler += new Vector3( 0, -diff.x, 0 );
                                mEulerAngle = euler;
                                BeforePosition = CurrentPosition;
                            }
                        }
                        else
                        {
                            var diff = Vector3.Distance( mStartTouch, Input.touches[0].position );
                            // Rotation only starts after the finger has moved more than 10 pixels
                            // from where it touched down, so a tap does not turn the model.
                            if ( diff > 10.0f )
                            {
                                isRotate = true;
                                BeforePosition = CurrentPosition;

                                if ( IsRoll )
                                {
                                    var euler = mObject.transform.localEulerAngles;
                                    mRollS = Quaternion.Euler( new Vector3( RollLimit, euler.y, euler.z ) );
                                    mRollE = Quaternion.Euler( new Vector3( -RollLimit, euler.y, euler.z ) );
                                }
                            }
                        }
                    }
                    break;
                case 2:
                    // 2本指でスケール変更
                    isTranslate = false;
                    // The first two-finger frame only records both points, and scaling starts on
                    // the next frame.
                    if ( isScale )
                    {
                        Vector2 pos1 = Input.touches[0].position;
                        Vector2 pos2 = Input.touches[1].position;
                        var curPosition = new Vector3( pos1.x, pos1.y, 0f );
                        var curPosition1 = new Vector3( pos2.x, pos2.y, 0f );

                        var before = Vector3.Distance( BeforePosition, BeforePosition1 );
                        var current = Vector3.Distance( curPosition, curPosition1 );

                        var diff = current - before;
                        
                        BeforePosition = new Vector3( pos1.x, pos1.y, 0f );
                        BeforePosition1 = new Vector3( pos2.x, pos2.y, 0f );

                        // Half the change in finger distance is added to every axis: fingers going
                        // from 100 to 140 pixels apart add 20.
                        diff *= 0.5f;

                        var scale = mObject.transform.localScale;

                        scale += new Vector3( diff, diff, diff );

                        // Scale is floored at 10 on all axes whenever X reaches 10 or less.
                        if ( scale.x <= 10.0f )
                        {
                            scale.Set( 10.0f, 10.0f, 10.0f );
                        }

                        mScale = scale;
                    }
                    else
                    {
                        isScale = true;

                        Vector2 pos1 = Input.touches[0].position;
                        Vector2 pos2 = Input.touches[1].position;

                        BeforePosition = new Vector3( pos1.x, pos1.y, 0f );
                        BeforePosition1 = new Vector3( pos2.x, pos2.y, 0f );
                    }
                    break;
                default:
                    // 3本指移動
                    isScale = false;
                    // The model moves by 0.8 of the last touch's screen delta in X and Y, and Z is
                    // kept. The first frame with three fingers only records the start point.
                    if ( isTranslate )
                    {
                        var diff = CurrentPosition - BeforePosition;
                        diff *= 0.8f;

                        Vector3 pos;
                        pos = mObject.transform.localPosition;
                        pos += new Vector3( diff.x, diff.y, 0f );
                        mPosition = pos;

                        BeforePosition = CurrentPosition;
                    }
                    else
                    {
                        isTranslate = true;
                        BeforePosition = CurrentPosition;
                    }
                    break;
            }
            // Runs after every branch, including the no-touch case, so the stored values are
            // reapplied each frame.
            mObject.transform.localPosition = mPosition;
            mObject.transform.localEulerAngles = mEulerAngle;
            mObject.transform.localScale = mScale;
        }

        List<GameObject> GetChildren( GameObject root )
        {
            var list = new List<GameObject>();
            GetChildrenInternal( root, ref list );
            return list;
        }

        void GetChildrenInternal( GameObject parent, ref List<GameObject> list )
        {
            // GetComponentInChildren checks the object itself first, so this is the parent's own
            // Transform.
            var transform = parent.GetComponentInChildren<Transform>();
            if ( transform.childCount == 0)
            {
                return;
            }

            // Each child is added before its own descendants, which gives depth-first order.
            foreach (Transform child in transform)
            {
                list.Add( child.gameObject );
                GetChildrenInternal( child.gameObject, ref list );
            }
        }
    }
}
