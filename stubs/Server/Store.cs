// In-memory stand-in for the LaunchPad chat backend, which cannot be had here.
// This file keeps all state in memory (users, tokens, groups and members, messages, tags, uploaded
// files, drawings, notification switches) with the rules the client relies on, and the SignalR
// side: the chat hub, the token-to-user mapping and the sender of queued hub events.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using Microsoft.AspNetCore.SignalR;

namespace LaunchPad.Server;

/// <summary>One uploaded file kept in memory under its object key.</summary>
public record StoredFile(string Name, byte[] Bytes);

/// <summary>
/// All state behind one lock. Methods take the caller's user id, check the rule, throw
/// <see cref="ApiException"/> (404 unknown, 403 not allowed, 400 bad input) and answer detached
/// snapshots. Hub events go to <see cref="Outbox"/> in the order the changes happened.
/// </summary>
public sealed class Store
{
    // Mutable state of one discussion group.
    private sealed class Group
    {
        // Numeric ids, as the client's invitation codes expect short ids.
        private static long s_lastId = 1000;
        public string Id = Interlocked.Increment(ref s_lastId).ToString(), Name = "", CreatorId = "";
        public string? Description;
        public DateTime Created = DateTime.Now, Modified;
        public long Touched;
        public bool Closed, IsXiaoYu;
        public List<string> Members = [], Tags = [];
        public List<GroupAttachModel> Files = [];
        public List<MessageModel> Messages = [];
        public List<GetDrawingListOutDto> Drawings = [];
        public Dictionary<string, bool> WeixinNotify = [];
    }

    private const string AccessId = "LaunchPadStubAccessId", XiaoYuId = "xiaoyu";
    private readonly object _gate = new();
    private readonly byte[] _secret = RandomNumberGenerator.GetBytes(32);
    private readonly Dictionary<string, UserDataModel> _users = [];
    private readonly Dictionary<string, string> _userByCode = [], _accessTokens = [], _refreshTokens = [], _xiaoYuGroupOf = [];
    private readonly Dictionary<string, Group> _groups = [];
    private readonly Dictionary<string, MessageModel> _messages = [];
    private readonly Dictionary<string, GroupAttachModel> _attaches = [];
    private readonly Dictionary<string, StoredFile> _files = [];
    private readonly Dictionary<long, (string Owner, UserTagsModel Tag)> _tags = [];
    private long _lastMessageId, _lastTagId, _touch;

    // Hub events waiting for PushSender.
    public Channel<Push> Outbox { get; } = Channel.CreateUnbounded<Push>(new() { SingleReader = true });

    // ---- identity ----

    // Signs in the user the code names, creating it and its XiaoYu group on first use; new tokens each time.
    public LoginUserInfosDataModel Login(string code, string baseUrl)
    {
        lock (_gate)
        {
            if (!_userByCode.TryGetValue(code, out var uid))
            {
                uid = Guid.NewGuid().ToString();
                _users[uid] = new UserDataModel(uid, code, $"{baseUrl}/file/avatar/{uid}.png");
                _userByCode[code] = uid;
                XiaoYuGroup(uid, baseUrl);
            }
            var tokens = new TokenDataModel(NewToken(), NewToken());
            _accessTokens[tokens.AccessToken] = _refreshTokens[tokens.RefreshToken] = uid;
            return new(_users[uid], tokens);
        }
    }

    // Issues a new access token for a known refresh token, which stays the same.
    public TokenDataModel Refresh(string? refreshToken)
    {
        lock (_gate)
        {
            if (refreshToken is null || !_refreshTokens.TryGetValue(refreshToken, out var uid)) throw new ApiException(401, "刷新令牌无效");
            var tokens = new TokenDataModel(NewToken(), refreshToken);
            _accessTokens[tokens.AccessToken] = uid;
            return tokens;
        }
    }

    // The user id of an access token, or null.
    public string? UserIdOf(string? token) =>
        Locked(() => token is not null && _accessTokens.TryGetValue(token, out var uid) ? uid : null);

    // One user.
    public UserDataModel User(string uid) => Locked(() => _users[uid]);

    // ---- groups ----

    // The caller's groups (not the XiaoYu one), newest change first, filtered by content and paged.
    public GroupListModel GroupList(string uid, GroupSearchModel s)
    {
        bool Has(string? text) => text?.Contains(s.Content!.Trim(), StringComparison.OrdinalIgnoreCase) == true;
        var tagsOnly = s.SearchType?.StartsWith("Tag", StringComparison.OrdinalIgnoreCase) == true;
        lock (_gate)
        {
            var list = _groups.Values.Where(g => !g.IsXiaoYu && g.Members.Contains(uid))
                .Where(g => string.IsNullOrWhiteSpace(s.Content) || g.Tags.Any(Has) || (!tagsOnly && (Has(g.Name) || Has(g.Description))))
                .OrderByDescending(g => g.Touched).Skip(Math.Max(0, s.SkipCount ?? 0));
            return new([.. list.Take(s.MaxResultCount is int n and > 0 ? n : int.MaxValue).Select(Model)]);
        }
    }

    // Group details for a member; without an id, the caller's XiaoYu group.
    public GroupModel GetGroup(string uid, string? id, string baseUrl) =>
        Locked(() => Model(string.IsNullOrEmpty(id) ? XiaoYuGroup(uid, baseUrl) : MemberGroup(uid, id)));

    // Creates a group owned by the caller, its first member; pushes GroupCreated.
    public GroupModel CreateGroup(string uid, GroupInModel m)
    {
        if (string.IsNullOrWhiteSpace(m.Name)) throw new ApiException(400, "讨论组名称不能为空");
        lock (_gate)
        {
            var g = new Group { Name = m.Name.Trim(), Description = m.Description, CreatorId = uid, Members = [uid], Tags = Clean(m.Tags) };
            _groups[g.Id] = Touch(g);
            return Emit(g, "GroupCreated", Model(g));
        }
    }

    // A member updates name, description and tags that the body carries; pushes GroupUpdated.
    public GroupModel UpdateGroup(string uid, string id, GroupInModel m)
    {
        lock (_gate)
        {
            var g = OpenGroup(uid, id);
            if (m.Name is not null) g.Name = string.IsNullOrWhiteSpace(m.Name) ? throw new ApiException(400, "讨论组名称不能为空") : m.Name.Trim();
            g.Description = m.Description ?? g.Description;
            if (m.Tags is not null) g.Tags = Clean(m.Tags);
            return Emit(Touch(g), "GroupUpdated", Model(g));
        }
    }

    // Members of a group, creator first; members only.
    public GroupUsersModel GroupUsers(string uid, string id) =>
        Locked(() => new GroupUsersModel(MemberGroup(uid, id).Members.Select(m => _users[m]).ToList()));

    // The owner removes another member; members and the removed user get GroupUserRemoved.
    public UserRemoveModel RemoveUser(string uid, string groupId, string userId)
    {
        lock (_gate)
        {
            var g = OwnGroup(uid, groupId);
            if (userId == uid) throw new ApiException(403, "不能移除讨论组的创建人");
            if (!g.Members.Contains(userId)) throw new ApiException(404, "该用户不在讨论组中");
            var removed = Emit(g, "GroupUserRemoved", new UserRemoveModel(g.Id, userId));
            g.Members.Remove(userId);
            Touch(g);
            return removed;
        }
    }

    // The caller joins an open group; all members, the joiner included, get GroupJoined.
    public UserJoinInModel Join(string uid, string id)
    {
        lock (_gate)
        {
            var g = _groups.GetValueOrDefault(id) ?? throw new ApiException(404, "该讨论已删除");
            if (g.IsXiaoYu || g.Closed) throw new ApiException(403, g.Closed ? "该讨论已关闭" : "不能加入小语讨论组");
            if (!g.Members.Contains(uid))
            {
                g.Members.Add(uid);
                Emit(Touch(g), "GroupJoined", new GroupUserJoinModel(g.Id, _users[uid]));
            }
            return new(_users[uid]);
        }
    }

    // A member other than the owner leaves; the remaining members and the quitter get GroupQuited.
    public UserQuitModel Quit(string uid, string id)
    {
        lock (_gate)
        {
            var g = MemberGroup(uid, id);
            if (g.IsXiaoYu || g.CreatorId == uid)
                throw new ApiException(403, g.IsXiaoYu ? "不能退出小语讨论组" : "创建人不能退出讨论组，请关闭讨论");
            var quit = Emit(g, "GroupQuited", new UserQuitModel(g.Id, uid));
            g.Members.Remove(uid);
            Touch(g);
            return quit;
        }
    }

    // The owner closes the group: it stays listed as "Closed" and takes no posts; pushes GroupClosed.
    public GroupModel Close(string uid, string id)
    {
        lock (_gate)
        {
            var g = OwnGroup(uid, id);
            if (g.Closed) return Model(g);
            g.Closed = true;
            return Emit(Touch(g), "GroupClosed", Model(g));
        }
    }

    // The owner deletes the group and its messages; members get GroupDeleted first.
    public GroupModel Delete(string uid, string id)
    {
        lock (_gate)
        {
            var g = OwnGroup(uid, id);
            _groups.Remove(g.Id);
            g.Messages.ForEach(m => _messages.Remove(m.Id));
            return Emit(g, "GroupDeleted", Model(g));
        }
    }

    // Stores a member's WeChat-notification switch for one group.
    public void SwitchNotify(string uid, string? groupId, bool on) =>
        Locked(() => MemberGroup(uid, groupId ?? "").WeixinNotify[uid] = on);

    // The invitation text of a group, for a member to share (the QR code encodes it too).
    public string InvitationText(string uid, string groupId) =>
        Locked(() => $"{_users[uid].NickName} 邀请你加入讨论组「{MemberGroup(uid, groupId).Name}」，讨论组 Id：{groupId}");

    // ---- messages ----

    // A page of messages, oldest first: the newest page for "0", else the ones older than nextMessageId.
    public List<MessageModel> Messages(string uid, string groupId, int pageSize, string? nextMessageId)
    {
        lock (_gate)
        {
            var before = long.TryParse(nextMessageId, out var n) && n > 0 ? n : long.MaxValue;
            var older = MemberGroup(uid, groupId).Messages.Where(m => long.Parse(m.Id) < before).ToList();
            return [.. older.Skip(older.Count - Math.Min(pageSize, older.Count)).Select(Shown)];
        }
    }

    // A member posts to an open group; Attachs become FileInfos; a reply bumps the replied message.
    public MessageModel PostMessage(string uid, MessageCreateInModel m, string baseUrl)
    {
        lock (_gate)
        {
            // Every refusal is a 403: the client shows only a 403's message and crashes on others.
            var g = _groups.GetValueOrDefault(m.GroupId ?? "");
            if (g is null || !g.Members.Contains(uid) || g.Closed)
                throw new ApiException(403, g?.Closed == true ? "该讨论已关闭" : "你不在该讨论组中");
            if (string.IsNullOrWhiteSpace(m.Content) && (m.Attachs ?? []).Count == 0) throw new ApiException(403, "消息内容不能为空");
            MessageModel? replied = null;
            if (!string.IsNullOrEmpty(m.ToReplyMessageId) && (!_messages.TryGetValue(m.ToReplyMessageId, out replied) || replied.GroupId != g.Id))
                throw new ApiException(403, "回复的消息不存在");
            var files = (m.Attachs ?? []).Select(a => NewAttach(a, baseUrl)).ToList();
            var msg = AddMessage(g, _users[uid], m.Content, files, m.MessageType, m.MessageTempId);
            if (replied is not null)
            {
                replied.ReplyCount++;
                (msg.ToReplyMessageId, msg.ReplyMessage) = (replied.Id, replied with { ReplyMessage = null });
                Emit(g, "MessageUpdated", Shown(replied));
            }
            return Emit(g, "MessageCreated", Shown(msg));
        }
    }

    // The author edits the content (and type) of their own message; pushes MessageUpdated.
    public MessageModel EditMessage(string uid, string id, MessageEditInModel m)
    {
        lock (_gate)
        {
            var (g, msg) = OwnMessage(uid, id);
            msg.Content = m.Content ?? msg.Content;
            msg.MessageType = m.MessageType ?? msg.MessageType;
            return Emit(g, "MessageUpdated", Shown(msg));
        }
    }

    // The author revokes their own message: it is removed, MessageRevoked is pushed, a replied message's count drops.
    public MessageModel RevokeMessage(string uid, string id)
    {
        lock (_gate)
        {
            var (g, msg) = OwnMessage(uid, id);
            g.Messages.Remove(msg);
            _messages.Remove(msg.Id);
            var revoked = Emit(g, "MessageRevoked", Shown(msg));
            if (msg.ToReplyMessageId is { } rid && _messages.TryGetValue(rid, out var replied) && replied.ReplyCount > 0)
            {
                replied.ReplyCount--;
                Emit(g, "MessageUpdated", Shown(replied));
            }
            return revoked;
        }
    }

    // ---- tags ----

    // Creates a tag for the caller; an existing tag of the same name is answered instead.
    public UserTagsModel CreateTag(string uid, string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) throw new ApiException(400, "标签名称不能为空");
        lock (_gate)
        {
            var tag = Tags(uid).FirstOrDefault(t => t.TagName == name.Trim()) ?? new UserTagsModel(++_lastTagId, name.Trim());
            _tags[tag.Id] = (uid, tag);
            return tag;
        }
    }

    // Deletes one of the caller's tags.
    public UserTagsModel DeleteTag(string uid, long id)
    {
        lock (_gate)
        {
            var tag = Tag(uid, id);
            _tags.Remove(id);
            return tag;
        }
    }

    // The caller's tags in creation order.
    public List<UserTagsModel> Tags(string uid) =>
        Locked(() => _tags.Values.Where(t => t.Owner == uid).Select(t => t.Tag).OrderBy(t => t.Id).ToList());

    // One of the caller's tags.
    public UserTagsModel Tag(string uid, long id)
    {
        lock (_gate)
        {
            var (owner, tag) = _tags.TryGetValue(id, out var t) ? t : throw new ApiException(404, "标签不存在");
            return owner == uid ? tag : throw new ApiException(403, "不能使用他人的标签");
        }
    }

    // ---- files ----

    // A signed policy for one upload to this server's /file/upload under a new key ending with the file name.
    public FileUploadPolicy UploadPolicy(string? fileName, bool isTemp, string baseUrl)
    {
        var key = $"{(isTemp ? "temp" : "files")}/{DateTime.Now:yyyyMMdd}/{Guid.NewGuid():N}/{SafeName(fileName)}";
        var json = JsonSerializer.Serialize(new { expiration = DateTime.UtcNow.AddHours(1), key });
        var policy = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        return new($"{baseUrl}/file/upload", key, policy, AccessId, Sign(policy));
    }

    // Keeps an uploaded file once access id, signature, key and expiry of its policy check out.
    public void Upload(string? key, string? policy, string? accessId, string? signature, byte[] bytes)
    {
        if (key is null || policy is null || accessId != AccessId || signature != Sign(policy)) throw new ApiException(403, "上传签名无效");
        var signed = JsonDocument.Parse(Convert.FromBase64String(policy)).RootElement;
        if (signed.GetProperty("key").GetString() != key || signed.GetProperty("expiration").GetDateTime() < DateTime.UtcNow)
            throw new ApiException(403, "上传的 key 与签名不符或签名已过期");
        lock (_gate) _files[key] = new StoredFile(key[(key.LastIndexOf('/') + 1)..], bytes);
    }

    // A kept file by key, or null.
    public StoredFile? File(string key) => Locked(() => _files.GetValueOrDefault(key));

    // The absolute download URL of a kept file.
    public string AccessUrl(string? key, string baseUrl) =>
        Locked(() => key is not null && _files.ContainsKey(key) ? DownloadUrl(key, baseUrl) : throw new ApiException(404, "文件不存在"));

    // An attachment model by id.
    public GroupAttachModel Attach(string id) =>
        Locked(() => _attaches.GetValueOrDefault(id) ?? throw new ApiException(404, "文件不存在"));

    // Legacy group-file upload: keeps the bytes, adds the file to the group (a .dwg also to its drawings), pushes GroupUpdated.
    public FileInfos LegacyUpload(string uid, string? groupId, string? fileName, byte[] bytes, string baseUrl)
    {
        lock (_gate)
        {
            var g = OpenGroup(uid, groupId ?? "");
            var name = SafeName(fileName);
            var key = $"groups/{g.Id}/{Guid.NewGuid():N}/{name}";
            _files[key] = new StoredFile(name, bytes);
            var attach = NewAttach(new GroupAttachModel { Name = name, OriginObjectKey = key }, baseUrl);
            g.Files.Add(attach);
            if (name.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase))
                g.Drawings.Add(new(attach.Id!, name, bytes.Length < 1024 ? $"{bytes.Length} B" : $"{bytes.Length / 1024d:0.#} KB", DateTime.Now, "Done"));
            Emit(Touch(g), "GroupUpdated", Model(g));
            return new(attach.Id!, name, DownloadUrl(key, ""));
        }
    }

    // A page of a group's drawings, newest first; members only.
    public List<GetDrawingListOutDto> Drawings(string uid, string groupId, int skip, int take) =>
        Locked(() => MemberGroup(uid, groupId).Drawings.AsEnumerable().Reverse().Skip(Math.Max(0, skip)).Take(Math.Max(0, take)).ToList());

    // ---- helpers, called with the lock held ----

    // Runs a read or a one-line change under the lock.
    private T Locked<T>(Func<T> action)
    {
        lock (_gate) return action();
    }

    // The user's XiaoYu group: created by the assistant, with the user as member and a welcome message.
    private Group XiaoYuGroup(string uid, string baseUrl)
    {
        if (_xiaoYuGroupOf.TryGetValue(uid, out var id)) return _groups[id];
        _users.TryAdd(XiaoYuId, new(XiaoYuId, "小语", $"{baseUrl}/file/avatar/{XiaoYuId}.png", IsXiaoYu: true));
        var g = new Group { Name = "小语", Description = "小语帮你做好了体验流程，一起点进来看看吧~", CreatorId = XiaoYuId, IsXiaoYu = true };
        g.Members = [XiaoYuId, uid];
        _groups[g.Id] = g;
        _xiaoYuGroupOf[uid] = g.Id;
        var welcome = $"你好，{_users[uid].NickName}！我是小语。新建讨论组后，把邀请码发给同事就能一起讨论了。";
        AddMessage(g, _users[XiaoYuId], welcome, [], MessageType.Normal, null);
        return g;
    }

    // A copy of a message as it is served: each ${userId} of a known user in its content (and its reply's) reads as the nickname.
    private MessageModel Shown(MessageModel m) => m with
    {
        Content = m.Content is null ? null : Regex.Replace(m.Content, @"\$\{([^}]*)\}", id => _users.TryGetValue(id.Groups[1].Value, out var u) ? u.NickName : id.Value),
        ReplyMessage = m.ReplyMessage is { } r ? Shown(r) : null,
    };

    // Appends a message with the next numeric id and marks the group changed.
    private MessageModel AddMessage(Group g, UserDataModel author, string? content, List<GroupAttachModel> files, MessageType type, string? tempId)
    {
        var msg = new MessageModel
        {
            Id = (++_lastMessageId).ToString(CultureInfo.InvariantCulture), GroupId = g.Id, Content = content, CreationTime = DateTime.Now,
            Creator = author, FileInfos = files, MessageType = type, MessageTempId = tempId,
        };
        g.Messages.Add(_messages[msg.Id] = msg);
        Touch(g);
        return msg;
    }

    // A kept attachment from a client attach: new id, type from the extension, this server's URL when the object is kept here.
    // Documents and drawings show a placeholder PNG thumbnail instead, as no pages are rendered here.
    private GroupAttachModel NewAttach(GroupAttachModel a, string baseUrl)
    {
        var name = a.Name ?? Path.GetFileName(a.OriginObjectKey) ?? "";
        var type = TypeOf(name);
        var url = type is FileType.Doc or FileType.Bim ? $"{baseUrl}/file/thumbnail/{Path.GetExtension(name).TrimStart('.').ToLowerInvariant()}.png"
            : a.OriginObjectKey is { } key && _files.ContainsKey(key) ? DownloadUrl(key, baseUrl) : null;
        var attach = a with
        {
            Id = Guid.NewGuid().ToString(), Name = name, Type = type, Status = FileStatus.TransformSuccess,
            RealDisplayPath = url ?? a.RealDisplayPath, Thumbnails = url ?? a.Thumbnails,
            TransformResultObjectKey = a.TransformResultObjectKey ?? a.OriginObjectKey,
        };
        return _attaches[attach.Id] = attach;
    }

    // The group if it exists (404) and the caller is a member (403).
    private Group MemberGroup(string uid, string id)
    {
        var g = _groups.GetValueOrDefault(id) ?? throw new ApiException(404, "讨论组不存在");
        return g.Members.Contains(uid) ? g : throw new ApiException(403, "你不在该讨论组中");
    }

    // A member's group that is not closed.
    private Group OpenGroup(string uid, string id) =>
        MemberGroup(uid, id) is { Closed: false } g ? g : throw new ApiException(403, "该讨论已关闭");

    // A group the caller owns.
    private Group OwnGroup(string uid, string id)
    {
        var g = _groups.GetValueOrDefault(id) ?? throw new ApiException(404, "讨论组不存在");
        return g.CreatorId == uid ? g : throw new ApiException(403, "只有讨论组的创建人可以这样做");
    }

    // A message the caller wrote, with its group.
    private (Group, MessageModel) OwnMessage(string uid, string id)
    {
        var msg = _messages.GetValueOrDefault(id) ?? throw new ApiException(404, "消息不存在");
        return msg.Creator.UserId == uid ? (_groups[msg.GroupId], msg) : throw new ApiException(403, "只能修改或撤回自己的消息");
    }

    // Queues a hub event for the group's current members and returns its payload.
    private T Emit<T>(Group g, string evt, T payload) where T : notnull
    {
        Outbox.Writer.TryWrite(new Push(evt, payload, [.. g.Members]));
        return payload;
    }

    // Marks the group changed now; the counter keeps the order of changes within one second.
    private Group Touch(Group g)
    {
        (g.Modified, g.Touched) = (DateTime.Now, ++_touch);
        return g;
    }

    // A snapshot GroupModel of the group.
    private GroupModel Model(Group g) => new(g.Id, g.Name, g.Description, Time(g.Created), Time(g.Modified),
        g.Closed ? "Closed" : "Normal", _users[g.CreatorId], [.. g.Files], [.. g.Tags]);

    private static string Time(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
    private static List<string> Clean(List<string>? tags) => [.. (tags ?? []).Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()).Distinct()];
    private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    private string Sign(string policy) => Convert.ToBase64String(HMACSHA1.HashData(_secret, Encoding.UTF8.GetBytes(policy)));

    // The URL serving a kept file: absolute with a base URL, else relative to the server.
    private static string DownloadUrl(string key, string baseUrl) =>
        $"{baseUrl}/file/download/{string.Join('/', key.Split('/').Select(Uri.EscapeDataString))}";

    // The last part of a file name, minus characters that break the client's unescaped query strings.
    private static string SafeName(string? fileName)
    {
        var name = Path.GetFileName((fileName ?? "").Replace('\\', '/')).Trim();
        name = new string([.. name.Select(c => char.IsControl(c) || "&#?+%\"".Contains(c) ? '_' : c)]);
        return name.Length == 0 ? "file" : name;
    }

    // Attachment kind from the file extension.
    private static FileType TypeOf(string name) => Path.GetExtension(name).TrimStart('.').ToLowerInvariant() switch
    {
        "png" or "jpg" or "jpeg" or "gif" or "bmp" => FileType.Image,
        "pdf" or "doc" or "docx" or "xls" or "xlsx" or "ppt" or "pptx" or "txt" => FileType.Doc,
        "dwg" or "rvt" or "ifc" => FileType.Bim,
        "mp3" or "wav" or "amr" or "m4a" => FileType.Audio,
        _ => FileType.Unknown,
    };
}

/// <summary>The chat hub. Clients only listen; a connection without a known token is refused before it gets here and aborted here.</summary>
public sealed class ChatHub : Hub
{
    public override Task OnConnectedAsync()
    {
        if (Context.UserIdentifier is null) Context.Abort();
        return base.OnConnectedAsync();
    }
}

/// <summary>Maps each hub connection to its user by the token of the request that opened it, so a user's connections are tracked together.</summary>
public sealed class TokenUserIdProvider(Store store) : IUserIdProvider
{
    public string? GetUserId(HubConnectionContext connection) =>
        connection.GetHttpContext() is { } http ? store.UserIdOf(Auth.TokenOf(http.Request, allowQuery: true)) : null;
}

/// <summary>Sends queued hub events in order, each as a single argument, to every connection of the listed users.</summary>
public sealed class PushSender(Store store, IHubContext<ChatHub> hub, ILogger<PushSender> log) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stop)
    {
        await foreach (var push in store.Outbox.Reader.ReadAllAsync(stop))
        {
            try { await hub.Clients.Users(push.To).SendAsync(push.Event, push.Payload, stop); }
            catch (Exception e) when (e is not OperationCanceledException) { log.LogWarning(e, "push {Event} failed", push.Event); }
        }
    }
}

/// <summary>Reads the caller's token: "Bearer x" or a bare token in Authorization, else ?access_token= where allowed.</summary>
public static class Auth
{
    public static string? TokenOf(HttpRequest request, bool allowQuery)
    {
        var header = request.Headers.Authorization.ToString().Trim();
        if (header.Length > 0) return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : header;
        return allowQuery ? request.Query["access_token"].FirstOrDefault() : null;
    }
}
