/*
 * Small factory for UI objects: every panel, text, image and button starts from Panel, which gives
 * it a RectTransform and an optional parent. Text and Button add one child label.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Makes the UI objects a scene holds: panels, texts and buttons with a label.
    /// </summary>
    public static class Ui
    {
        public static GameObject Panel(string name, Transform parent, bool active = true)
        {
            // The RectTransform is given at creation, so the object is laid out as UI from the
            // start.
            var go = new GameObject(name, typeof(RectTransform));
            // With a null parent the object stays at the scene root; false keeps its local values
            // instead of preserving world position.
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static Text Text(string name, Transform parent, string text)
        {
            // Labels always use Panel's default of active, whatever their parent's state.
            var label = Panel(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent)
        {
            return Panel(name, parent).AddComponent<Image>();
        }

        public static T Button<T>(string name, Transform parent, string label, UnityAction onClick = null) where T : Button
        {
            var button = Panel(name, parent).AddComponent<T>();
            var text = Text("Text", button.transform, label);
            // Only a UIButton is told which Text is its label; other Button types just get the
            // child text.
            var uiButton = button as WelbeVel.UI.UIButton;
            if (uiButton != null)
                uiButton.Text = text;
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }
    }
}
