// Stand-in for the Unity engine's AudioSource, AudioListener and AudioSettings: they keep their values; a played clip counts as playing for its length; no sound is output.
using System;
