using UnityEngine;

/// <summary>
/// A message panel with a text and an OK button, e.g. for purchase results.
/// </summary>
public class MenuMessageManager : SingleMonoBehaviour<MenuMessageManager>
{
    public GameObject   panelMessageObj;
    public UILabel      lblMessage;
    public GameObject   btnOKObj;
    
    private bool        canBeClosed;

    public void SetMessage(string message)
    {
        lblMessage.text = message;
        panelMessageObj.SetActive(true);
    }

    public void SetOKButtonActive(bool active)
    {
        btnOKObj.SetActive(active);
    }

    public void SetCanBeClosed(bool closable)
    {
        canBeClosed = closable;
    }

    public bool CanBeClosed()
    {
        return canBeClosed;
    }

    public bool IsActive()
    {
        return panelMessageObj.activeSelf;
    }

    public void OnCloseButtonClicked()
    {
        panelMessageObj.SetActive(false);
    }
}
