/*
 * Holds a message text and a MessageBoxIcon. ErrorForm.ShowStatus reads both to set its label and
 * to pick an error, warning or success picture.
 */
using System.Windows.Forms;

public class MessageInfo
{
    private MessageBoxIcon m_icon;
    private string m_message;

    public MessageInfo(string msgText, MessageBoxIcon msgIcon)
    {
        SetMessage(msgText);
        SetIcon(msgIcon);
    }

    public MessageBoxIcon GetIcon()
    {
        return m_icon;
    }

    public void SetIcon(MessageBoxIcon msgIcon)
    {
        m_icon = msgIcon;
    }

    public string GetMessage()
    {
        return m_message;
    }

    public void SetMessage(string msgText)
    {
        m_message = msgText;
    }
}
