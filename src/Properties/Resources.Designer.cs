namespace IMClient.Properties
{
    /// <summary>
    /// 强类型资源类：Resources.resx 中的图片
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("IMClient.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap ChatTop
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ChatTop", resourceCulture); }
        }

        internal static System.Drawing.Bitmap _return
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("_return", resourceCulture); }
        }

        internal static System.Drawing.Bitmap chat_toolbat
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("chat_toolbat", resourceCulture); }
        }

        internal static System.Drawing.Bitmap close
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("close", resourceCulture); }
        }

        internal static System.Drawing.Bitmap cut
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("cut", resourceCulture); }
        }

        internal static System.Drawing.Bitmap default_avatar
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("default_avatar", resourceCulture); }
        }

        internal static System.Drawing.Bitmap face
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("face", resourceCulture); }
        }

        internal static System.Drawing.Bitmap font_bold
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("font_bold", resourceCulture); }
        }

        internal static System.Drawing.Bitmap font_color
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("font_color", resourceCulture); }
        }

        internal static System.Drawing.Bitmap font_italic
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("font_italic", resourceCulture); }
        }

        internal static System.Drawing.Bitmap font_underline
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("font_underline", resourceCulture); }
        }

        internal static System.Drawing.Bitmap max
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("max", resourceCulture); }
        }

        internal static System.Drawing.Bitmap min
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("min", resourceCulture); }
        }
    }
}
