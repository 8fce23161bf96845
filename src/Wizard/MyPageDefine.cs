namespace Wizard
{
    /// <summary>
    /// Names of the home screen's menus, as their index in the menu bar (the index a screen passes
    /// to come back to a menu): the gathering menu is the fourth, as the gathering screens pass it.
    /// </summary>
    public static class MyPageDefine
    {
        public enum Menu
        {
            GATHERING = 3,
        }
    }
}
