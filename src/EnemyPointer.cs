/*
 * Shows one off-screen marker: Show tints its arrow sprite and text label with a dragon's colour
 * and sets the label to the dragon's name, and Hide deactivates the whole object.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class EnemyPointer : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer m_Arrow;

    [SerializeField]
    TextMeshPro m_TextMesh;

    SpriteRenderer arrow => m_Arrow;

    TextMeshPro textMesh => m_TextMesh;

    Dragon currentDragon { get; set; }

    public void Show(Dragon dragon)
    {
        if (currentDragon != null && currentDragon.GetInstanceID() == dragon.GetInstanceID())
            return;

        arrow.color = dragon.Color;

        textMesh.color = dragon.Color;
        textMesh.text = dragon.Name;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        currentDragon = null;

        gameObject.SetActive(false);
    }
}
