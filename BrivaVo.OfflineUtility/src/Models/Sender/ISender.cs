using BrivaVo.Common;

namespace BrivaVo.OfflineUtility.Models.Sender;

/// <summary>
/// Senderのインターフェース
/// </summary>
public interface ISender
{
    /// <summary>
    /// 送信を行います。
    /// </summary>
    /// <param name="command">送信内容情報</param>
    /// <returns>送信結果</returns>
    Task<SendResult> Send(SocketCommand command);

    /// <summary>
    /// 送信できる状態かを判定を行います。
    /// </summary>
    /// <param name="command">送信内容情報</param>
    /// <returns>送信できる状態か判定</returns>
    bool IsSupported(SocketCommand command);
}

/// <summary>
/// 送信結果
/// </summary>
public enum SendResult
{
    /// <summary>エラーなし</summary>
    NO_ERROR,

    /// <summary>オフライン</summary>
    OFFLINE,

    /// <summary>応答なし</summary>
    NO_RESPONSE,

    /// <summary>命令が失敗</summary>
    COMMAND_ERROR
}
