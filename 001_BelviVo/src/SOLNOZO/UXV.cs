/*
 * Holds one record of eight values that Newtonsoft.Json maps to the JSON keys named in each
 * attribute; it has no logic beyond its accessors.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace SOLNOZO
{
    public class UXV
    {
        /// <summary>
        /// The attribute fixes the JSON key, so renaming a property leaves the key unchanged;
        /// NoInlining keeps each accessor a real method call.
        /// </summary>
        [JsonPropertyAttribute("Id")]
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        /// <summary>
        /// Newtonsoft writes this DateTime in its default date format unless the serializer
        /// settings change it.
        /// </summary>
        [JsonPropertyAttribute("Created")]
        public DateTime Created { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [JsonPropertyAttribute("DeviceId")]
        public int DeviceId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [JsonPropertyAttribute("UiElement")]
        public int UiElement { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        /// <summary>
        /// When a key is missing during deserialization, the string properties stay null and the
        /// int properties stay zero.
        /// </summary>
        [JsonPropertyAttribute("Info1")]
        public string Info1 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [JsonPropertyAttribute("Info2")]
        public string Info2 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [JsonPropertyAttribute("Int1")]
        public int Int1 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        [JsonPropertyAttribute("Int2")]
        public int Int2 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
    }
}
