// Stand-in for DevExpress WinForms (DevExpress.Utils, DevExpress.Skins, DevExpress.LookAndFeel, DevExpress.XtraTab):
// image lists, appearance holders and the skin registry that the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum Locations { Default, Left, Top, Right, Bottom }

    public class AppearanceObject
    {
    }
    public class SerializableAppearanceObject : AppearanceObject { }
    public class KeyShortcut { public KeyShortcut(Keys key) { Key = key; } public Keys Key { get; private set; } }
    public class SuperToolTip { }
    public class ImageCollectionStreamer { }

    public class ImageCollectionImages : List<Image>
    {
        readonly Dictionary<int, string> keys = new Dictionary<int, string>();
        public void Add(Image image, string key) { Add(image); keys[Count - 1] = key; }
        public void SetKeyName(int index, string key) { keys[index] = key; }
    }

    /// <summary>A list of images (ribbon and editors take images from it by index).</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { ImageSize = new Size(16, 16); }
        public ImageCollection(IContainer container) : this() { container.Add(this); }
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();
        public Size ImageSize { get; set; }
        public ImageCollectionStreamer ImageStream { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Skins
{
    public class SkinContainer { public SkinContainer(string name) { SkinName = name; } public string SkinName { get; private set; } }

    /// <summary>Lists the skins SetSkinStyle accepts: the plain Windows look under the default skin's name.</summary>
    public class SkinManager
    {
        public static readonly SkinManager Default = new SkinManager();
        public List<SkinContainer> Skins { get; } = new List<SkinContainer> { new SkinContainer(LookAndFeel.UserLookAndFeel.DefaultSkinName) };
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        internal const string DefaultSkinName = "DevExpress Style";
        public static readonly UserLookAndFeel Default = new UserLookAndFeel();
        public string SkinName { get; private set; } = DefaultSkinName;
        /// <summary>Takes a skin that SkinManager lists (others are ignored) and tells the listeners.</summary>
        public void SetSkinStyle(string skinName)
        {
            if (!Skins.SkinManager.Default.Skins.Exists(s => s.SkinName == skinName)) return;
            SkinName = skinName;
        }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container.Add(this); }
        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}

namespace DevExpress.XtraTab { class NamespaceHolder { } }
