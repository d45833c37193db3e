/*
 * Each frame, reads the ammo count from the GameHandler singleton and, when it changes, rebuilds a
 * row of bullet icons under this object: the old Image objects are destroyed and new 50x50 ones
 * with bulletSprite are created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AmmoDisplay : MonoBehaviour
{
    public Sprite bulletSprite;
    public float spacing = 30f; // Space between bullet images

    private List<Image> bullets = new List<Image>();

    private void Update()
    {
        if (GameHandler.instance != null)
        {
            UpdateAmmoDisplay(GameHandler.instance.currentAmmo);
        }
    }

    void UpdateAmmoDisplay(int currentAmmo)
    {
        // Skipping equal counts keeps the icons from being destroyed and recreated every frame.
        if (bullets.Count == currentAmmo)
            return;

        foreach (var bullet in bullets)
        {
            Destroy(bullet.gameObject);
        }
        bullets.Clear();

        for (int i = 0; i < currentAmmo; i++)
        {
            GameObject bulletObj = new GameObject("Bullet");
            bulletObj.transform.SetParent(transform, false); 

            Image bulletImage = bulletObj.AddComponent<Image>();
            bulletImage.sprite = bulletSprite;

            RectTransform bulletRect = bulletObj.GetComponent<RectTransform>();
            bulletRect.sizeDelta = new Vector2(50, 50);
            // For example, the third icon (i = 2) at spacing 30 sits at x = 60, so the 50-wide
            // icons overlap by 20.
            bulletRect.anchoredPosition = new Vector2(i * spacing, 0); // Spread bullets horizontally

            bullets.Add(bulletImage); // Store the bullet reference
        }
    }
}
