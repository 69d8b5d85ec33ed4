/*
 * Init reads the saved home and away uniform ids and colors. For each one it appends a line with
 * the uniform, its colors and the keeper colors from UniformColorChecker. When the checker reports
 * success, it adds a line with the resolved main and sub RGB values. The callback is stored only
 * after both entries are done, and the back button calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws;

/// <summary>
/// ユニフォーム色チェック: 端末に保存したホーム・アウェイのユニフォームと色から、
/// UniformColorChecker が求める色(メイン・サブ)とキーパーの色を表示する.
/// </summary>
public class VellarexUniformColorCheckBaseObj : MonoBehaviour
{
    private System.Action _callback;
    [SerializeField] private Text textResult;

    public IEnumerator Init(System.Action callback)
    {
        textResult.text = string.Empty;
        yield return AddResult("HOME", (uint)LocalSaveData.LoadHomeUniformId(), (uint)LocalSaveData.LoadHomeUniformMainColorId(), (uint)LocalSaveData.LoadHomeUniformSubColorId());
        yield return AddResult("AWAY", (uint)LocalSaveData.LoadAwayUniformId(), (uint)LocalSaveData.LoadAwayUniformMainColorId(), (uint)LocalSaveData.LoadAwayUniformSubColorId());
        _callback = callback;
    }

    private IEnumerator AddResult(string label, uint uniformId, uint mainColorId, uint subColorId)
    {
        // 未保存(-1)やマスターにないユニフォームは調べない
        if (!MasterData.Uniform.Exists(uniformId))
        {
            textResult.text += string.Format("{0} uniform:{1} none\n", label, uniformId);
            yield break;
        }
        UniformColorChecker.ColorInfo info = null;
        // A failed check leaves info null, so the RGB line is skipped.
        yield return UniformColorChecker.SetColorInfo(uniformId, mainColorId, subColorId, (ok, ci) => { info = ok ? ci : null; });
        // The header line is written from inside this callback; nothing here waits for it before
        // the RGB line is added.
        UniformColorChecker.GetColorIdCustomGK(uniformId, mainColorId, (gkMain, gkSub) =>
        {
            textResult.text += string.Format("{0} uniform:{1} color:{2}/{3} GK color:{4}/{5}\n", label, uniformId, mainColorId, subColorId, gkMain, gkSub);
        });
        if (info != null)
        {
            // Each component is printed with two decimals, for example 0.50.
            textResult.text += string.Format(" main:({0:F2},{1:F2},{2:F2}) sub:({3:F2},{4:F2},{5:F2})\n", info.main.r, info.main.g, info.main.b, info.sub.r, info.sub.g, info.sub.b);
        }
    }

    public void OnClickBack()
    {
        _callback.Invoke();
    }
}
