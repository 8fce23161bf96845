// Namespaces that the battle screen's files import while their types live elsewhere in this build.
namespace Wizard.Battle.Parameter { }
namespace Wizard.Battle.Player.Emotion { }
namespace Wizard.Battle.Utility { }
namespace Wizard.Battle.Player.ClassCharacter { }
