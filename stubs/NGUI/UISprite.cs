// Stand-in for NGUI's UISprite: a coloured image widget.
public class UISprite : UIWidget
{
}
