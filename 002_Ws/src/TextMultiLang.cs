/*
 * A uGUI Text that can pass its GameObject to FontManager on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMultiLang : Text
{
	[SerializeField]
	public bool AutoReplaceFont = false;

	protected override void Start()
	{
		base.Start();

		if(AutoReplaceFont)
			FontManager.ReplaceTargetObject(gameObject);
	}
}
