/*
 * Holds MessagePack's reserved extension type code -1, the spec's timestamp type, for DateTime.
 */
#pragma warning disable SA1649 // File name should match first type name

using System;

namespace MessagePack
{
    public static class ReservedMessagePackExtensionTypeCode
    {
        public const sbyte DateTime = -1;
    }
}
