using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// Opens and closes menus. A menu is an object of the loaded scenes, found by the name that a
    /// [MenuName] field holds. Each menu scene has its own manager.
    /// </summary>
    public class MenuManager : MonoBehaviour
    {
        private static MenuManager _instance;
        public static MenuManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MenuManager>();
                }
                return _instance;
            }
        }

        [MenuName]
        public string StartMenu;

        [Header("Message Box"), MenuName]
        public string MessageBoxMenu;
        public Text MessageTitle;
        public Text MessageText;
        public UIButton YesButton;
        public UIButton NoButton;
        public UIButton OkayButton;

        protected List<MenuInfo> _openMenus = new List<MenuInfo>();
        protected Action _onYes;
        protected Action _onNo;

        void Awake()
        {
            if (YesButton != null) { YesButton.onClick.AddListener(() => { AnswerMessageBox(_onYes); }); }
            if (NoButton != null) { NoButton.onClick.AddListener(() => { AnswerMessageBox(_onNo); }); }
            if (OkayButton != null) { OkayButton.onClick.AddListener(() => { AnswerMessageBox(_onYes); }); }
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(StartMenu))
                OpenMenu(StartMenu);
        }

        /// <summary>
        /// A shown menu that its own script hid counts as closed: the menus it covered show again.
        /// </summary>
        void LateUpdate()
        {
            for (int i = _openMenus.Count - 1; i >= 0 && (i == _openMenus.Count - 1 || _openMenus[i + 1].Additive); i--)
            {
                if (_openMenus[i].MenuRect == null || !_openMenus[i].MenuRect.gameObject.activeSelf)
                {
                    _openMenus.RemoveAt(i);
                    ShowOpenMenus();
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the named menu. An additive menu shows over the open ones; any other hides them
        /// until it closes. bringToFront moves the menu above its siblings.
        /// </summary>
        public MenuInfo OpenMenu(string menuName, bool additive = false, bool bringToFront = false)
        {
            MenuInfo menuInfo = new MenuInfo { Name = menuName, MenuRect = FindMenu(menuName), Additive = additive };
            if (menuInfo.MenuRect == null)
            {
                Debug.LogWarning("No menu named " + menuName + " in the loaded scenes");
                return menuInfo;
            }

            _openMenus.RemoveAll(x => x.Name == menuName);
            _openMenus.Add(menuInfo);
            ShowOpenMenus();

            if (bringToFront && menuInfo.MenuRect.parent != null)
                menuInfo.MenuRect.SetSiblingIndex(menuInfo.MenuRect.parent.childCount - 1);
            return menuInfo;
        }

        /// <summary>
        /// Hides the named menu; the menus it hid show again.
        /// </summary>
        public void CloseMenu(string menuName)
        {
            MenuInfo menuInfo = _openMenus.Find(x => x.Name == menuName);
            if (menuInfo == null)
            {
                SetMenu(FindMenu(menuName), false);
                return;
            }

            _openMenus.Remove(menuInfo);
            SetMenu(menuInfo.MenuRect, false);
            ShowOpenMenus();
        }

        /// <summary>
        /// The open menus show from the last opened down to the last one that was not additive.
        /// </summary>
        protected void ShowOpenMenus()
        {
            bool hidden = false;
            for (int i = _openMenus.Count - 1; i >= 0; i--)
            {
                SetMenu(_openMenus[i].MenuRect, !hidden);
                hidden |= !_openMenus[i].Additive;
            }
        }

        protected void SetMenu(RectTransform menu, bool show)
        {
            if (menu == null || menu.gameObject.activeSelf == show)
                return;

            menu.gameObject.SetActive(show);
            MenuUtilitys.InterfaceFunctionCall(menu, show ? MenuState.Show : MenuState.Hide);
        }

        /// <summary>
        /// Opens the message box over the open menus. Yes and Okay call onYes, No calls onNo, after
        /// the box has closed.
        /// </summary>
        public void MessageBox(string message, string title, MessageType messageType, Action onYes, Action onNo)
        {
            MessageText.text = message;
            MessageTitle.text = title;
            YesButton.gameObject.SetActive(messageType == MessageType.YesNo);
            NoButton.gameObject.SetActive(messageType == MessageType.YesNo);
            OkayButton.gameObject.SetActive(messageType == MessageType.Okay);
            _onYes = onYes;
            _onNo = onNo;

            OpenMenu(MessageBoxMenu, true, true);
        }

        protected void AnswerMessageBox(Action answer)
        {
            CloseMenu(MessageBoxMenu);
            if (answer != null)
                answer();
        }

        /// <summary>
        /// The object of that name, active or not, nearest to a root of the loaded scenes.
        /// </summary>
        protected RectTransform FindMenu(string menuName)
        {
            var level = new List<Transform>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.isLoaded)
                    level.AddRange(scene.GetRootGameObjects().Select(x => x.transform));
            }

            while (level.Count > 0)
            {
                RectTransform menu = level.FirstOrDefault(x => x.name == menuName && x is RectTransform) as RectTransform;
                if (menu != null)
                    return menu;
                level = level.SelectMany(x => x.Cast<Transform>()).ToList();
            }
            return null;
        }
    }
}
