using System;

namespace IMClient.OA.tools
{
    class FileUtility
    {
        /// <summary>
        /// 文件大小的文字：B、KB、MB、GB
        /// </summary>
        public static String CountSize(long size)
        {
            String[] units = { "B", "KB", "MB", "GB" };
            double value = size;
            int unit = 0;
            // The loop stops at GB, so 5 TB shows as "5120 GB", and 1536 gives "1.5 KB".
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return Math.Round(value, 2) + " " + units[unit];
        }
    }
}
