/*
 * Name-entry start screen: a text field capped at 25 characters and a START button that stores the
 * text under "Player Name" in PlayerPrefs and loads scene 1, with no check on what was entered.
 */
using System;
using UnityEngine;

[Serializable]
public class StartController : MonoBehaviour
{
    public string textfield;

    public StartController()
    {
        this.textfield = "enter name";
    }

    public virtual void Main()
    {
    }

    public virtual void OnGUI()
    {
        int x = Screen.width / 2 - 150;
        int y = Screen.height / 2 - 25;
        this.textfield = GUI.TextField(new Rect(x, y - 20, 300f, 50f), this.textfield, 25);
        if (GUI.Button(new Rect(x, y + 20, 300f, 50f), "START"))
        {
            PlayerPrefs.SetString("Player Name", this.textfield);
            Application.LoadLevel(1);
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
