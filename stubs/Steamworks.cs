// STAND-IN FOR THE FACEPUNCH.STEAMWORKS PACKAGE AND THE STEAM CLIENT AND WORKSHOP BEHIND IT, NONE OF
// WHICH CAN BE HAD HERE. ONLY THE MEMBERS THE PROGRAM CALLS. ITEMS ARE PUBLISHED TO A LOCAL WORKSHOP:
// THE FOLDER "workshop" UNDER THE SYSTEM'S TEMP FOLDER, ONE FOLDER AN ITEM, NAMED BY ITS ID.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Steamworks.Ugc;

namespace Steamworks
{
    public static class SteamClient
    {
        // TRUE BETWEEN INIT AND SHUTDOWN
        internal static bool IsValid;

        public static void Init(uint appid) => IsValid = true;

        public static void Shutdown() => IsValid = false;
    }

    public static class SteamUGC
    {
        internal static readonly string Folder = Path.Combine(Path.GetTempPath(), "workshop");

        // THE ITEM WHOSE FOLDER IS IN THE LOCAL WORKSHOP, OR NULL
        public static Task<Item?> QueryFileAsync(ulong id) =>
            Task.FromResult(Directory.Exists(Path.Combine(Folder, id.ToString())) ? new Item { Id = id } : (Item?)null);
    }
}

namespace Steamworks.Ugc
{
    public struct Item
    {
        public ulong Id { get; internal set; }
    }

    public struct PublishResult
    {
        public bool Success { get; internal set; }
        public ulong FileId { get; internal set; }
    }

    public struct Editor
    {
        private string type, content, title, description, preview, tags, visibility;
        private uint appId;

        public static Editor NewMicrotransactionFile => new Editor { type = "Microtransaction", visibility = "Private" };

        public Editor ForAppId(uint id) { appId = id; return this; }
        public Editor WithContent(string path) { content = path; return this; }
        public Editor WithTitle(string text) { title = text; return this; }
        public Editor WithDescription(string text) { description = text; return this; }
        public Editor WithPreviewFile(string path) { preview = path; return this; }
        public Editor WithTag(string tag) { tags = tags == null ? tag : tags + "," + tag; return this; }
        public Editor WithPublicVisibility() { visibility = "Public"; return this; }

        // PUBLISHES THE ITEM UNDER THE NEXT ID: ONE MORE THAN THE HIGHEST IN THE LOCAL WORKSHOP
        public Task<PublishResult> SubmitAsync()
        {
            Editor item = this;
            return Task.Run(() =>
            {
                if (!SteamClient.IsValid || !File.Exists(item.content) || !File.Exists(item.preview))
                    return new PublishResult();

                Directory.CreateDirectory(SteamUGC.Folder);
                ulong id = 1 + Directory.GetDirectories(SteamUGC.Folder)
                    .Select(dir => ulong.TryParse(Path.GetFileName(dir), out ulong n) ? n : 0)
                    .DefaultIfEmpty(0UL).Max();
                string folder = Directory.CreateDirectory(Path.Combine(SteamUGC.Folder, id.ToString())).FullName;

                File.Copy(item.content, Path.Combine(folder, "content" + Path.GetExtension(item.content)));
                File.Copy(item.preview, Path.Combine(folder, "preview" + Path.GetExtension(item.preview)));
                File.WriteAllLines(Path.Combine(folder, "item.txt"), new[]
                {
                    "app=" + item.appId, "type=" + item.type, "title=" + item.title,
                    "description=" + item.description, "tags=" + item.tags, "visibility=" + item.visibility
                });

                return new PublishResult { Success = true, FileId = id };
            });
        }
    }
}
