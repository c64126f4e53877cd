/*
 * Offers random gun or stat upgrades on up to three UpgradeButtons and applies a chosen one by
 * invoking the method named in its WhatDoesItDo. Gun methods replace Shoot.GunData. Stat methods
 * raise Player.MaxHealth or this component's AttackSpeed, MoveSpeed and Damage.
 */
using UnityEngine;

public class UpgradeManager : MonoBehaviour
{
	Manager Manager;

	Shoot Shoot;
	PlayerData Player;

	public int UpgradeCount;
	public UpgradeScriptable[] Guns;
	public UpgradeScriptable[] Upgrades;

	public UpgradeButton[] Buttons;


	public GunScriptable Pistol_;
	public GunScriptable EightWays_;
	public GunScriptable Shotgun_;
	public GunScriptable Minigun_;
	public GunScriptable Sniper_;

	public float AttackSpeed;
	public float MoveSpeed;
	public int Damage;



	void Start()
    {
		Manager = GetComponent<Manager>();
		Player = Manager.Player.GetComponent<PlayerData>();
		Shoot = GetComponent<Shoot>();
    }

	/// <summary>
	/// Buttons with index up to Amount are shown: Amount 0 shows one, 2 or more shows all three.
	/// Picks are independent, so a button can repeat another's.
	/// </summary>
	public void Feltölteni(int Amount, bool IsGuns)
	{
		for (int i = 0; i < 3; i++)
		{
			if (i <= Amount)
			{
				Buttons[i].gameObject.SetActive(true);
				if (IsGuns)
				{
					int r = Random.Range(0, Guns.Length);
					Buttons[i].CurrentUpgrade = Guns[r];
					Buttons[i].Image.sprite = Guns[r].Icon;
					Buttons[i].Desc.text = Guns[r].Desc;
					
				}
				else
				{
					int r = Random.Range(0, Upgrades.Length);
					Buttons[i].CurrentUpgrade = Upgrades[r];
					Buttons[i].Image.sprite = Upgrades[r].Icon;
					Buttons[i].Desc.text = Upgrades[r].Desc;
					
				}
			}
			else
			{
				Buttons[i].gameObject.SetActive(false);
			}
		}
	}
	public void CallAnUpdate(string Name)
	{
		// Invoke defers the call, so UpgradeCount is already incremented when the named method
		// runs.
		Invoke(Name, 0f);
		UpgradeCount++;
	}


	public void Pistol()
	{
		Shoot.GunData = Pistol_;
		
	}
	public void EightWays()
	{
		Shoot.GunData = EightWays_;
	}
	public void Shotgun()
	{
		Shoot.GunData = Shotgun_;
	}
	public void Minigun()
	{
		Shoot.GunData = Minigun_;
	}
	public void Sniper()
	{
		Shoot.GunData = Sniper_;
	}




	public void HealthBoost()
	{
		Player.MaxHealth++;
	}
	public void SpeedBoost()
	{
		MoveSpeed += 0.1f;
	}
	public void DamageBoost()
	{
		Damage++;
	}
	public void AttackSpeedBoost()
	{
		AttackSpeed += 0.01f;
	}


}
