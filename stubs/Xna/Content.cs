// Stand-in for the XNA 4.0 Framework (see README.md): content loading. Each asset is read from its
// source file under RootDirectory in the program's folder: a texture from .png (its real size), a
// font from .spritefont, a sound or song from .wav.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        internal ContentManager()
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                asset = Read(typeof(T), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName));
                loaded[assetName] = asset;
            }
            return (T)asset;
        }

        private static object Read(Type type, string path)
        {
            string extension = type == typeof(Texture2D) ? ".png" : type == typeof(SpriteFont) ? ".spritefont" : ".wav";
            if (!File.Exists(path + extension))
                throw new ContentLoadException("Error loading \"" + path + "\". File not found.");

            if (type == typeof(Texture2D))
            {
                // The PNG header holds the width and height as big-endian ints at bytes 16 and 20.
                byte[] header = new byte[24];
                using (var stream = File.OpenRead(path + extension))
                    stream.Read(header, 0, header.Length);
                return new Texture2D(null, BigEndian(header, 16), BigEndian(header, 20));
            }
            if (type == typeof(SpriteFont))
                return new SpriteFont(float.Parse(XDocument.Load(path + extension).Root.Element("Asset").Element("Size").Value, CultureInfo.InvariantCulture));
            if (type == typeof(SoundEffect))
                return new SoundEffect();
            if (type == typeof(Song))
                return new Song();
            throw new ContentLoadException("Error loading \"" + path + "\". No reader for " + type.Name + ".");
        }

        private static int BigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
