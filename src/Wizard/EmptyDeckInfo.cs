/*
 * A deck can be created only when EmptyDeckID is positive.
 */
namespace Wizard {
  public class EmptyDeckInfo {
    public int EmptyDeckID { get; set; }
    public bool CanDeckCreate {
      get {
        return ( this.EmptyDeckID <= 0 ) ? false : true;
      }
    }

    public EmptyDeckInfo() {

    }
  }

}
