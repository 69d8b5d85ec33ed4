/*
 * Selects the Adjust SDK environment, either Sandbox or Production.
 */
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	};
}
