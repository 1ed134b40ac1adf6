// Replacement for the vc3ColorPicker colour picker widget: PickColor shows it, a click on its palette picks
// the colour at that point (hue across, brightness up) and hands it on, its child Close cancels, HidePicker hides it.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class vc3ColorPicker : MonoBehaviour, IPointerClickHandler
{
    Action<Color> picked;
    Action cancelled;

    void Awake()
    {
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => cancelled?.Invoke());
    }

    public void PickColor(Action<Color> picked, Action cancelled)
    {
        this.picked = picked;
        this.cancelled = cancelled;
        gameObject.SetActive(true);
    }

    public void HidePicker()
    {
        gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        RectTransform palette = (RectTransform)transform;
        Vector2 size = palette.sizeDelta, offset = eventData.position - (Vector2)palette.position;
        float hue = Mathf.Clamp01(offset.x / size.x + 0.5f);
        float brightness = Mathf.Clamp01(offset.y / size.y + 0.5f);
        picked?.Invoke(FromHue(hue, brightness));
    }

    static Color FromHue(float hue, float brightness)
    {
        float h = hue * 6f % 6f;
        float r = Mathf.Clamp01(Math.Abs(h - 3f) - 1f), g = Mathf.Clamp01(2f - Math.Abs(h - 2f)), b = Mathf.Clamp01(2f - Math.Abs(h - 4f));
        return new Color(r * brightness, g * brightness, b * brightness);
    }
}
