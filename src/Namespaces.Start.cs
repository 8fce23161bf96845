// Namespaces that the start's files import while the types they would hold live elsewhere in this build.
namespace Wizard.InGameRandom { }
namespace Wizard.Battle.Enums { }
namespace Wizard.Battle.View.Unit { }
namespace Cute.Network.Parse.Option.JsonData { }
