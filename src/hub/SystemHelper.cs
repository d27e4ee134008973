/*
 * Builds application data folder paths by joining a system special folder with the COMPANY_NAME
 * and APP_NAME constants.
 */
using System;
using System.IO;

namespace selbevia.hub
{
    /// <summary>
    /// Both paths are recomputed on every access and only combined, not created; the shared path is
    /// under the machine-wide folder and the local path under the current user's folder.
    /// </summary>
    public static class SystemHelper
    {
        /// <summary>
        /// ココナラバージョンと被りため、差別化のためにこのようなアドレスを使用する
        /// このアドレスはinno_setupにも渡す
        /// </summary>
        public const string APP_NAME = "DralaRio.Standalone";
        /// <summary>
        /// 会社名を踏まえて一番上のフォルダ名を踏まえる
        /// </summary>
        public const string COMPANY_NAME = "Lannorio";
        /// <summary>
        /// 共通アプリデータフォルダを返す
        /// </summary>
        public static string PathAppData { get {return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) , COMPANY_NAME , APP_NAME  ); }   }
        /// <summary>
        /// ローカルアプリデータフォルダを返す
        /// </summary>
        public static string PathLocalAppData { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), COMPANY_NAME, APP_NAME); } }
    }
}
