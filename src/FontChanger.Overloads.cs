using System.Collections;

public partial class FontChanger
{
    /// <summary>Loads and applies the stored font with nobody to tell when it is done.</summary>
    public static IEnumerator FontChange()
    {
        return FontChange(null);
    }
}
