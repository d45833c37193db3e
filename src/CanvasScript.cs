using UnityEngine;
using TMPro;

/// <summary>
/// Shows the static enemy count from GameHandler; the TextMeshProUGUI must sit on this same
/// GameObject or nothing is shown.
/// </summary>
public class CanvasScript : MonoBehaviour
{
    private TextMeshProUGUI numberText; // The TextMeshPro element

    void Start()
    {
        // Get the TMP text component
        numberText = GetComponent<TextMeshProUGUI>();
        
        // Update the text immediately
        UpdateNumber();
    }

    /// <summary>
    /// Polled every frame because GameHandler raises no event when the count changes.
    /// </summary>
    void Update()
    {
        // Continuously update the text in case the number changes
        UpdateNumber();
    }

    void UpdateNumber()
    {
        if (numberText != null)
        {
            numberText.text = "Enemies left: " + GameHandler.numberOfEnemies.ToString();
        }
    }
}
