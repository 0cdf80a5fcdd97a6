// Stand-in for the first-person weapon kit that the game is built on (outside code, not to be had
// here): only the weapon state the scripts set and the next-weapon input, no shooting.
using System;
using UnityEngine;

public class WeaponBehavior : MonoBehaviour {
    public int ammo;
    public int bulletsLeft;
    public bool haveWeapon = true;
}

/// <summary>The player's weapon objects in order; the active one is in hand.</summary>
public class PlayerWeapons : MonoBehaviour {
    public int firstWeapon;
    public GameObject[] weaponOrder;
}

public class InputControl : MonoBehaviour {
    public PlayerWeapons playerWeapons;

    /// <summary>Puts the next weapon in order that the player has in hand, wrapping round.</summary>
    public void NextWeaponBtn() {
        GameObject[] order = playerWeapons.weaponOrder;
        int current = Array.FindIndex(order, w => w.activeSelf);
        for (int step = 1; step <= order.Length; step++) {
            GameObject next = order[(current + step) % order.Length];
            if (!next.GetComponent<WeaponBehavior>().haveWeapon) continue;
            if (current >= 0) order[current].SetActive(false);
            next.SetActive(true);
            return;
        }
    }
}
