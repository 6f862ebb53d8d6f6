// In-memory stand-in for the LaunchPad chat backend, which cannot be had here.
// This file holds the JSON shapes the client (001_LaunchPad, 002_LocalUpdater) reads and sends.
// Answers are camelCase with enums as strings; the client's Newtonsoft reads them case-insensitively,
// and its PascalCase request bodies bind through the case-insensitive web JSON options.
namespace LaunchPad.Server;

/// <summary>Kind of an attachment, taken from its file extension.</summary>
public enum FileType { Unknown, Image, Doc, Bim, Audio }

/// <summary>Conversion state of an attachment; every file kept here counts as converted.</summary>
public enum FileStatus { None, Transforming, TransformSuccess, Saved }

/// <summary>A normal chat message, or a notice the client only displays.</summary>
public enum MessageType { Normal, OnlyDisplay }

/// <summary>What the updater should do about the newest version.</summary>
public enum UpgradeState { Force, Remind, NoRemind }

/// <summary>A user: the signed-in user, a member, a message author; the XiaoYu assistant has IsXiaoYu.</summary>
public record UserDataModel(string UserId, string NickName, string AvatarUrl, bool IsSubscribe = false, bool IsXiaoYu = false);

/// <summary>Access and refresh token pair.</summary>
public record TokenDataModel(string AccessToken, string RefreshToken);

/// <summary>Answer of the sign-in call.</summary>
public record LoginUserInfosDataModel(UserDataModel User, TokenDataModel TokenData);

/// <summary>A file attached to a group or a message; also the shape of a message's Attachs entries.</summary>
public record GroupAttachModel
{
    public string? Id { get; init; }
    public string? ObjectId { get; init; }
    public string? Name { get; init; }
    public FileType Type { get; init; }
    public FileStatus Status { get; init; }
    public string? RealDisplayPath { get; init; }
    public string? Thumbnails { get; init; }
    public string? OriginObjectKey { get; init; }
    public string? TransformResultObjectKey { get; init; }
    public int AudioDuration { get; init; }
    public string? PdfTagId { get; init; }
}

/// <summary>A discussion group; times are strings like 2024-05-01T10:00:00+08:00, state "Normal" or "Closed".</summary>
public record GroupModel(string Id, string Name, string? Description, string CreationTime, string LastModificationTime,
    string GroupState, UserDataModel Creator, List<GroupAttachModel> Fileinfos, List<string> Tags);

/// <summary>List wrapper of groups.</summary>
public record GroupListModel(List<GroupModel> Items);

/// <summary>List wrapper of group members.</summary>
public record GroupUsersModel(List<UserDataModel> Items);

/// <summary>Body of the group list call; every field is optional.</summary>
public record GroupSearchModel(int? MaxResultCount, int? SkipCount, string? SearchType, string? Content);

/// <summary>Body of group creation and update; on update, fields left out stay unchanged.</summary>
public record GroupInModel(string? Id, string? Name, string? Description, List<string>? Tags);

/// <summary>Hub payload of GroupJoined; Id is the group id.</summary>
public record GroupUserJoinModel(string Id, UserDataModel User);

/// <summary>Answer of the join call.</summary>
public record UserJoinInModel(UserDataModel User);

/// <summary>Answer of the quit call and hub payload of GroupQuited; Id is the group id.</summary>
public record UserQuitModel(string Id, string UserId);

/// <summary>Answer of the remove call and hub payload of GroupUserRemoved.</summary>
public record UserRemoveModel(string GroupId, string UserId);

/// <summary>A chat message; Id is a numeric string that grows with every message.</summary>
public record MessageModel
{
    public string Id { get; set; } = "";
    public string GroupId { get; set; } = "";
    public string? Content { get; set; }
    public DateTime CreationTime { get; set; }
    public required UserDataModel Creator { get; set; }
    public List<GroupAttachModel> FileInfos { get; set; } = [];
    public MessageModel? ReplyMessage { get; set; }
    public int ReplyCount { get; set; }
    public string? ToReplyMessageId { get; set; }
    public string? MessageTempId { get; set; }
    public MessageType MessageType { get; set; }
    public bool IsDrawingPin { get; set; }
    public string? PdfTagId { get; set; }
}

/// <summary>Body of message creation; Attachs become the message's FileInfos.</summary>
public record MessageCreateInModel(string? GroupId, string? Content, MessageType MessageType, string? ToReplyMessageId,
    string? MessageTempId, List<GroupAttachModel>? Attachs);

/// <summary>Body of a message edit.</summary>
public record MessageEditInModel(string? Id, string? GroupId, MessageType? MessageType, string? Content);

/// <summary>A user's own tag; the body of tag creation carries only TagName.</summary>
public record UserTagsModel(long Id, string? TagName);

/// <summary>Signed form-upload policy, answered by upload-policy and checked by the upload.</summary>
public record FileUploadPolicy(string Host, string ObjectKey, string Policy, string AccessId, string Signature);

/// <summary>Legacy answer of POST /api/Files/UploadFile; ThumbUrl is relative to the server.</summary>
public record FileInfos(string DocumentId, string FileName, string ThumbUrl);

/// <summary>Legacy drawing list row.</summary>
public record GetDrawingListOutDto(string DocumentId, string FileName, string FileSizeTxt, DateTime FileCreateTime, string ConvertStatus);

/// <summary>Body of the legacy WeChat-notification switch.</summary>
public record SwitchNotifyInModel(string? GroupId, bool IsReceiveWeixinNotify);

/// <summary>Answer of the updater's version check; SizeTxt is the package's byte count.</summary>
public record GetAppVersionUpgradeDto(string NewVersion, UpgradeState UpgradeState, string? DownloadUrl = null,
    string? AutoUpgradeUrl = null, string? SizeTxt = null, string? UpdateDescription = null);

/// <summary>Error body the client parses on 403: {"error":{message, code, details, data, validationErrors}}.</summary>
public record ApiError(ErrorBody Error);

/// <summary>Inner part of <see cref="ApiError"/>; validationErrors stays null (the client types it string).</summary>
public record ErrorBody(string Message, string Code, string Details, object? Data = null, string? ValidationErrors = null);

/// <summary>Thrown by the store to end a request with this status and an <see cref="ApiError"/> body.</summary>
public class ApiException(int status, string message) : Exception(message)
{
    public int Status { get; } = status;
}

/// <summary>One hub event: its name, its single argument and the users whose connections get it.</summary>
public record Push(string Event, object Payload, string[] To);
