/*
 * Upgrade asset whose WhatDoesItDo names the UpgradeManager method to invoke.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "New Item", menuName = "Create New Upgrade")]
public class UpgradeScriptable : ScriptableObject
{
	public Sprite Icon;
	public string WhatDoesItDo;
	public string Desc;
}
