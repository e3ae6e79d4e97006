using UnityEngine;
using System.Text;
using System.IO;

/// <summary>
/// Reads and writes UTF-8 text under Application.persistentDataPath. m_pathBase is set only in
/// Start, so a FileMgr must have started before these are called.
/// </summary>
public class FileMgr : MonoBehaviour {

    // Use this for initialization
    void Start() {
        // ファイルの書き込み先にあるパスを取得する
        m_pathBase = Application.persistentDataPath+"/";
    }

    // Update is called once per frame
    void Update() {

    }

    // ファイルから読み込む
    public static bool ReadFile(out string out_data, string in_fileName) {
        // ファイルが存在していない場合は読み込めないので終了
        if (!System.IO.File.Exists(m_pathBase + in_fileName)) {
            // A missing file yields an empty string and false rather than an exception.
            out_data = string.Empty;
            return false;
        }

        // ファイルの読み込み
        byte[] bytes = System.IO.File.ReadAllBytes(m_pathBase + in_fileName);

        // バイトの配列を文字列に変換
        out_data = ByteToString(bytes);
        return true;
    }

    // byte[] を string に変換
    private static string ByteToString(byte[] in_byte) {
        // 文字列に変換
        string data = System.Text.Encoding.UTF8.GetString(in_byte);
        return data;
    }

    // ファイルに書き込む
    public static void WriteFile(string in_data, string in_fileName) {
        // 文字列の配列を byte[] に変換
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(in_data);

        // ファイルが存在しない場合でも、自動で作成されて書き込んでくれる
        System.IO.File.WriteAllBytes(m_pathBase + in_fileName, bytes);
    }
    
    //メンバ変数
    private static string m_pathBase;
}
