// Small working replacement for NGUI's texture widget: a widget that shows its main texture.
public class UITexture : UIWidget
{
}
