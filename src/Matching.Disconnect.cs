public partial class Matching
{
    //! Leaves the realtime server with nothing to run once it is left.
    public void DisConnect()
    {
        DisConnect(null);
    }
}
