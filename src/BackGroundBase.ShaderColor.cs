public abstract partial class BackGroundBase
{
    /// <summary>
    /// The field's background darkening (its "SetMaterialColorBGManager"); the field classes
    /// find it when they build the field.
    /// </summary>
    public SetShaderGlobalColorBG SetShaderGlobalColorBG;
}
