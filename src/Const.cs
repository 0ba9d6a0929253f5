/// <summary>
/// ゲーム全体で使う定数
/// </summary>
public static class Const
{
    // ボールのタグ
    public const string BALL_TAG = "Ball";

    // サーバー応答の復号キー (プレースホルダー)
    public const string PASSPHRASE = "YOUR_PASSPHRASE";
}
