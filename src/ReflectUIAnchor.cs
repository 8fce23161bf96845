/// <summary>
/// The anchor the project's screens put on their buttons: an NGUI UIAnchor that is kept on its
/// side of the screen in the same way (the files that name it use nothing beyond UIAnchor).
/// </summary>
public class ReflectUIAnchor : UIAnchor
{
}
