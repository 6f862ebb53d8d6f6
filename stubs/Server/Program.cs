// In-memory stand-in for the LaunchPad chat backend, which cannot be had here.
// This file starts the server on 127.0.0.1 only, checks the caller's token on every call, and maps
// the HTTP API the client and its updater use: sign-in (/identity), groups, messages, tags,
// invitations and app versions (/main), uploads, downloads and thumbnails (/file), the viewer pages
// (/web), the WeChat QR page stand-in, the older un-prefixed /api calls, and the SignalR chat hub.
// Rules and state live in Store.cs, JSON shapes in Models.cs.
// Start: dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls http://127.0.0.1:PORT [--NewestVersion 1.0.1] [--PackageFolder DIR] [--WechatUser NAME]
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using LaunchPad.Server;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Options;
using QRCoder;

const StringComparison Ic = StringComparison.OrdinalIgnoreCase;
// A drawing's view token is this prefix and its attachment id.
const string ViewTokenPrefix = "stub-view-token-";
var builder = WebApplication.CreateBuilder(args);

// Listen on 127.0.0.1 only: any other address named in --urls stops the start.
var urls = (builder.Configuration["urls"] ?? "http://127.0.0.1:5000").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
var newest = builder.Configuration["NewestVersion"] ?? "1.0.0";
var packageFolder = builder.Configuration["PackageFolder"];
var wechatUser = builder.Configuration["WechatUser"] ?? "王工";
if (urls.Any(u => !Uri.TryCreate(u, UriKind.Absolute, out var uri) || uri.Host != "127.0.0.1") || !Version.TryParse(newest, out var newestVersion)
    || (!string.IsNullOrEmpty(packageFolder) && !Directory.Exists(packageFolder)))
{
    Console.Error.WriteLine("Use --urls http://127.0.0.1:PORT, --NewestVersion like 1.0.1 and an existing --PackageFolder.");
    return 2;
}
builder.WebHost.UseUrls(urls);

// Uploads up to 256 MB; JSON camelCase with enums as strings (ints are still accepted on input).
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 256L << 20);
builder.Services.Configure<FormOptions>(o => o.MultipartBodyLengthLimit = 256L << 20);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
builder.Services.AddSignalR().AddJsonProtocol(o => o.PayloadSerializerOptions.Converters.Add(new JsonStringEnumConverter()));
builder.Services.AddSingleton<Store>();
builder.Services.AddSingleton<IUserIdProvider, TokenUserIdProvider>();
builder.Services.AddHostedService<PushSender>();
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

var app = builder.Build();
var store = app.Services.GetRequiredService<Store>();
var json = app.Services.GetRequiredService<IOptions<Microsoft.AspNetCore.Http.Json.JsonOptions>>().Value.SerializerOptions;
var package = new Lazy<byte[]>(() => BuildPackage(newest, packageFolder));
var description = app.Configuration["UpdateDescription"] ?? $"LaunchPad {newest}#修复了一些问题#提升了稳定性";
var contentTypes = new FileExtensionContentTypeProvider();

// Every call needs a known access token ("Bearer x" in Authorization; ?access_token= on the hub)
// except sign-in, refresh, the updater's calls, the signed upload and downloads. A store refusal
// (ApiException) becomes its status with the client's error body.
app.Use(async (c, next) =>
{
    try
    {
        var path = c.Request.Path.Value ?? "";
        var uid = store.UserIdOf(Auth.TokenOf(c.Request, allowQuery: path.StartsWith("/main/signalr-hubs/chat", Ic)));
        if (uid is not null) c.Items["uid"] = uid;
        else if (!IsAnonymous(path)) throw new ApiException(401, "未登录或登录已过期");
        await next(c);
    }
    catch (ApiException e) when (!c.Response.HasStarted)
    {
        c.Response.StatusCode = e.Status;
        await c.Response.WriteAsJsonAsync(new ApiError(new ErrorBody(e.Message, ((HttpStatusCode)e.Status).ToString(), e.Message)));
    }
});

// Note: async handlers taking only HttpContext state their return type; otherwise they bind as a
// RequestDelegate and answer an empty 200.

// ---- WeChat QR page stand-in: sends the browser straight back to redirect_uri as WechatUser ----
app.MapGet("/connect/qrconnect", (string? redirect_uri, string? state) => string.IsNullOrEmpty(redirect_uri)
    ? throw new ApiException(400, "缺少 redirect_uri")
    : Results.Redirect($"{redirect_uri}?code={Uri.EscapeDataString(wechatUser)}&state={Uri.EscapeDataString(state ?? "")}"));

// ---- identity: sign-in stand-in (the code names the user), token refresh, the caller ----
app.MapPut("/identity/api/Login/WeChatOpenPlatform", (HttpRequest r, string? code) =>
    string.IsNullOrWhiteSpace(code) ? throw new ApiException(400, "缺少 code") : store.Login(code.Trim(), BaseUrl(r)));
app.MapGet("/identity/api/Login/WeChatOpenPlatform/RefreshToken", (string? refreshToken) => store.Refresh(refreshToken));
app.MapGet("/identity/api/Users/me", (HttpContext c) => store.User(Uid(c)));

// ---- discussion groups ----
const string Groups = "/main/api/DiscussionGroup";
app.MapPost($"{Groups}/UserGroupList", async Task<GroupListModel> (HttpContext c) => store.GroupList(Uid(c), await Body<GroupSearchModel>(c.Request)));
app.MapGet(Groups, (HttpContext c, string? id) => store.GetGroup(Uid(c), id, BaseUrl(c.Request)));
app.MapPost(Groups, async Task<GroupModel> (HttpContext c) => store.CreateGroup(Uid(c), await Body<GroupInModel>(c.Request)));
app.MapPut($"{Groups}/{{id}}", async (HttpContext c, string id) => store.UpdateGroup(Uid(c), id, await Body<GroupInModel>(c.Request)));
app.MapGet($"{Groups}/GroupUsers/{{id}}", (HttpContext c, string id) => store.GroupUsers(Uid(c), id));
app.MapPut($"{Groups}/RemoveUser/{{groupId}}/userId/{{userId}}", (HttpContext c, string groupId, string userId) => store.RemoveUser(Uid(c), groupId, userId));
app.MapPut($"{Groups}/Join/{{id}}", (HttpContext c, string id) => store.Join(Uid(c), id));
app.MapPut($"{Groups}/Quit/{{id}}", (HttpContext c, string id) => store.Quit(Uid(c), id));
app.MapPut($"{Groups}/Close/{{id}}", (HttpContext c, string id) => store.Close(Uid(c), id));
app.MapDelete($"{Groups}/{{id}}", (HttpContext c, string id) => store.Delete(Uid(c), id));

// ---- messages: pages come oldest first; nextMessageId "0" is the newest page ----
app.MapGet("/main/api/Messages", (HttpContext c, string? groupId, string? pageSize, string? nextMessageId) =>
    store.Messages(Uid(c), groupId ?? "", Math.Clamp(int.TryParse(pageSize, out var n) ? n : 15, 1, 200), nextMessageId));
app.MapPost("/main/api/Messages", async Task<MessageModel> (HttpContext c) =>
    store.PostMessage(Uid(c), await Body<MessageCreateInModel>(c.Request), BaseUrl(c.Request)));
app.MapPut("/main/api/Messages/{id}", async (HttpContext c, string id) => store.EditMessage(Uid(c), id, await Body<MessageEditInModel>(c.Request)));
app.MapDelete("/main/api/Messages/{id}", (HttpContext c, string id) => store.RevokeMessage(Uid(c), id));

// ---- the caller's tags ----
app.MapPost("/main/api/UserGroupTags", async Task<UserTagsModel> (HttpContext c) => store.CreateTag(Uid(c), (await Body<UserTagsModel>(c.Request)).TagName));
app.MapDelete("/main/api/UserGroupTags/{id:long}", (HttpContext c, long id) => store.DeleteTag(Uid(c), id));
app.MapGet("/main/api/UserGroupTags/UserTags", (HttpContext c) => store.Tags(Uid(c)));
app.MapGet("/main/api/UserGroupTags", (HttpContext c, string? id) =>
    long.TryParse(id, out var tagId) ? store.Tag(Uid(c), tagId) : throw new ApiException(400, "缺少标签 id"));

// ---- invitations: the group's invitation text, plain or as a PNG QR code ----
app.MapGet("/main/api/InvitationCodes/JoinDiscussionGroup/Text", (HttpContext c, string? discussionGroupId) =>
    Results.Text(store.InvitationText(Uid(c), discussionGroupId ?? ""), "text/plain", Encoding.UTF8));
app.MapGet("/main/api/InvitationCodes/JoinDiscussionGroup/Image", (HttpContext c, string? discussionGroupId) =>
    Results.File(QrPng(store.InvitationText(Uid(c), discussionGroupId ?? ""), [0, 0, 0, 255]), "image/png"));

// ---- updater (no token): version check against NewestVersion, and the package zip ----
app.MapGet("/main/api/AppVersions/Upgrade", (HttpRequest r, string? version) =>
{
    if (!Version.TryParse(version, out var current)) throw new ApiException(400, "version 不是有效的版本号");
    if (Normal(current) >= Normal(newestVersion)) return new GetAppVersionUpgradeDto(version!, UpgradeState.NoRemind);
    var url = $"{BaseUrl(r)}/main/api/AppVersions/Package";
    return new GetAppVersionUpgradeDto(newest, UpgradeState.Remind, url, url, package.Value.Length.ToString(), description);
});
app.MapGet("/main/api/AppVersions/Package", () => Results.File(package.Value, "application/zip", $"LaunchPad-{newest}.zip"));

// ---- files: signed form upload to this server, access URLs, downloads, attachments ----
app.MapGet("/file/api/file/upload-policy", (HttpRequest r, string? fileName, string? isTemp) =>
    store.UploadPolicy(fileName, bool.TryParse(isTemp, out var t) && t, BaseUrl(r)));
app.MapPost("/file/upload", async (HttpRequest r) =>
{
    var form = r.HasFormContentType ? await r.ReadFormAsync() : throw new ApiException(400, "需要 multipart/form-data");
    var file = form.Files.GetFile("file") ?? throw new ApiException(400, "缺少 file");
    store.Upload(form["key"], form["policy"], form["OSSAccessKeyId"], form["signature"], await ReadAll(file));
    return Results.StatusCode(int.TryParse(form["success_action_status"], out var s) && s is 200 or 201 ? s : 204);
});
app.MapGet("/file/api/file/access-url", (HttpRequest r, string? objectKey, string? filePath) =>
    Results.Text(store.AccessUrl(objectKey ?? filePath, BaseUrl(r)), "text/plain", Encoding.UTF8));
app.MapGet("/file/download/{**key}", (string key) => store.File(key) is { } f
    ? Results.File(f.Bytes, contentTypes.TryGetContentType(f.Name, out var type) ? type : "application/octet-stream", enableRangeProcessing: true)
    : throw new ApiException(404, "文件不存在"));
app.MapGet("/file/avatar/{name}", (string name) => Results.File(QrPng(name, AvatarColour(name)), "image/png"));
app.MapGet("/file/thumbnail/{name}", (string name) => Results.File(QrPng(name, [128, 128, 128, 255]), "image/png"));
app.MapGet("/file/api/file/bimface-view-token/{id}", (string id) => Results.Text(ViewTokenPrefix + store.Attach(id).Id, "text/plain"));
app.MapGet("/file/api/file/{fileId}", (string fileId) => store.Attach(fileId));

// ---- viewer pages, plain HTML (the browser sends no Authorization header) ----
// The PDF page checks the token in its query, links the document and holds, in selectPdfInfo, the JSON list of
// selected viewpoints that OfficeView forwards: here the document itself, as no script picks pages.
app.MapGet("/web/pdf/pdfviewer", (HttpRequest r, string? token, string? documentId) =>
{
    if (store.UserIdOf(token) is null) throw new ApiException(401, "未登录或登录已过期");
    var doc = store.Attach(documentId ?? "");
    return Page(doc.Name, store.AccessUrl(doc.OriginObjectKey, BaseUrl(r)),
        $"<div id=\"selectPdfInfo\" hidden=\"\">{JsonSerializer.Serialize(new[] { doc }, json)}</div>");
});
// The BIM page checks the view token that bimface-view-token gave and names the drawing.
app.MapGet("/web/Viewers/Bimfaceviewer", (HttpRequest r, string? viewToken) =>
{
    if (viewToken is null || !viewToken.StartsWith(ViewTokenPrefix)) throw new ApiException(401, "viewToken 无效");
    var drawing = store.Attach(viewToken[ViewTokenPrefix.Length..]);
    return Page(drawing.Name, store.AccessUrl(drawing.OriginObjectKey, BaseUrl(r)), "");
});

// ---- older un-prefixed calls still used by NewPostGet ----
app.MapPost("/api/Files/UploadFile", async (HttpContext c, string? groupId) =>
{
    // The client sends one part with a filename and no name, so the first file part is taken.
    var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : throw new ApiException(400, "需要 multipart/form-data");
    var file = form.Files.FirstOrDefault() ?? throw new ApiException(400, "缺少文件");
    return store.LegacyUpload(Uid(c), groupId, file.FileName, await ReadAll(file), BaseUrl(c.Request));
});
app.MapGet("/api/Drawings/GetDrawingList", (HttpContext c, string? groupId, string? skip, string? take) =>
    store.Drawings(Uid(c), groupId ?? "", int.TryParse(skip, out var s) ? s : 0, int.TryParse(take, out var t) ? t : 10));
app.MapPost("/api/ProjectTalkGroup/SwitchWeixinNofify", async Task<SwitchNotifyInModel> (HttpContext c) =>
{
    var m = await Body<SwitchNotifyInModel>(c.Request);
    store.SwitchNotify(Uid(c), m.GroupId, m.IsReceiveWeixinNotify);
    return m;
});

// ---- the chat hub: clients only listen; events come from the store's outbox ----
app.MapHub<ChatHub>("/main/signalr-hubs/chat");

app.Run();
return 0;

// The signed-in user's id, set by the token check above.
static string Uid(HttpContext c) => (string)c.Items["uid"]!;

// This server's own address as the caller reached it, e.g. http://127.0.0.1:5000.
static string BaseUrl(HttpRequest r) => $"{r.Scheme}://{r.Host}{r.PathBase}";

// Paths served without a token.
static bool IsAnonymous(string path) =>
    path.StartsWith("/identity/api/Login/WeChatOpenPlatform", Ic) || path.Equals("/connect/qrconnect", Ic) || path.StartsWith("/main/api/AppVersions/", Ic)
    || path.TrimEnd('/').Equals("/file/upload", Ic) || path.StartsWith("/file/download/", Ic) || path.StartsWith("/file/avatar/", Ic)
    || path.StartsWith("/file/thumbnail/", Ic) || path.StartsWith("/web/", Ic);

// Versions compared with missing parts as 0, so "1.0" equals "1.0.0".
static Version Normal(Version v) => new(v.Major, v.Minor, Math.Max(0, v.Build), Math.Max(0, v.Revision));

// Reads a JSON body with the web options; an empty body reads as "{}".
async Task<T> Body<T>(HttpRequest r)
{
    var text = await new StreamReader(r.Body, Encoding.UTF8).ReadToEndAsync();
    try { return JsonSerializer.Deserialize<T>(string.IsNullOrWhiteSpace(text) ? "{}" : text, json) ?? throw new JsonException(); }
    catch (JsonException) { throw new ApiException(400, "请求内容不是有效的 JSON"); }
}

// A viewer page naming the file, with a link to it and any extra markup.
static IResult Page(string? name, string url, string extra) => Results.Content(
    $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(name)}</title></head><body>"
    + $"<p><a href=\"{WebUtility.HtmlEncode(url)}\">{WebUtility.HtmlEncode(name)}</a></p>{extra}</body></html>", "text/html", Encoding.UTF8);

// Reads an uploaded part fully into memory.
static async Task<byte[]> ReadAll(IFormFile file)
{
    using var ms = new MemoryStream();
    await file.CopyToAsync(ms);
    return ms.ToArray();
}

// A PNG QR code of the text in the given RGBA colour on white (invitations; avatars as identicons).
static byte[] QrPng(string text, byte[] rgba)
{
    using var data = QRCodeGenerator.GenerateQrCode(text, QRCodeGenerator.ECCLevel.M);
    return new PngByteQRCode(data).GetGraphic(8, rgba, [255, 255, 255, 255]);
}

// A stable colour per avatar name.
static byte[] AvatarColour(string name)
{
    var h = (uint)name.Aggregate(17, (a, ch) => a * 31 + ch);
    return [(byte)(40 + h % 160), (byte)(40 + (h >> 8) % 160), (byte)(40 + (h >> 16) % 160), 255];
}

// The update package: the files of PackageFolder, or a single version.txt holding the newest version.
static byte[] BuildPackage(string version, string? folder)
{
    using var ms = new MemoryStream();
    using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, leaveOpen: true))
    {
        if (string.IsNullOrEmpty(folder))
        {
            using var w = new StreamWriter(zip.CreateEntry("version.txt").Open());
            w.Write(version);
        }
        else
        {
            foreach (var f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                zip.CreateEntryFromFile(f, Path.GetRelativePath(folder, f).Replace('\\', '/'));
        }
    }
    return ms.ToArray();
}
