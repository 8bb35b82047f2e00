// Stand-in for the MaterialUI plugin's icon data (VectorImageData, MaterialIconEnum, MaterialIconHelper): an icon is kept by its name.
using System;

namespace MaterialUI
{
    /// <summary>One icon of the Material icon font, known by its name (e.g. "info_outline").</summary>
    [Serializable]
    public class VectorImageData
    {
        public string name;

        public VectorImageData() { }
        public VectorImageData(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum MaterialIconEnum
    {
        HOURGLASS_EMPTY,
        INFO_OUTLINE,
    }

    public static class MaterialIconHelper
    {
        static readonly Random random = new Random();

        public static VectorImageData GetIcon(MaterialIconEnum icon)
        {
            return new VectorImageData(icon.ToString().ToLowerInvariant());
        }

        public static VectorImageData GetRandomIcon()
        {
            var all = (MaterialIconEnum[])Enum.GetValues(typeof(MaterialIconEnum));
            lock (random) return GetIcon(all[random.Next(all.Length)]);
        }
    }
}
