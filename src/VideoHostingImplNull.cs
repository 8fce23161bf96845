/*
 * Subclass of VideoHostingImplBase that adds no members of its own.
 */
using UnityEngine;

public class VideoHostingImplNull : VideoHostingImplBase {
}
