/*
 * Holds one offered upgrade; pressing applies it by name through UpgradeManager and lets the
 * player move again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeButton : MonoBehaviour
{
    public UpgradeScriptable CurrentUpgrade;

    public Image Image;
    public TextMeshProUGUI Desc;

    public void Pressed()
    {
        GameObject.Find("Manager").GetComponent<UpgradeManager>().CallAnUpdate(CurrentUpgrade.WhatDoesItDo);
        GameObject.Find("Manager").GetComponent<Movement>().CanMove = true;
    }
}
