/*
 * Shows one IngameMessage as an uppercase, bordered label in the message's own colour; Init must
 * follow instantiation.
 */
using UnityEngine;

public class IngameMessageGUI : MonoBehaviour {

    public SpriteText lbl_text;
    IngameMessage _message;

    public void Init(IngameMessage message) {
        this._message = message;

        InitLabels();
    }

    void InitLabels() {
        lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_text.SetColor2(_message.Color);
        lbl_text.SetText(_message.Text.ToUpper());
    }
}
