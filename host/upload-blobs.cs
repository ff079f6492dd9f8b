// Uploads a folder to the blob storage of "UseDevelopmentStorage=true" (Azurite): each subfolder is a container, each
// file below it a blob named by its path inside that subfolder, e.g. shared/Music/a.mp3 -> container shared, blob Music/a.mp3.
// Run from the repository root after a build: BLOBS=<folder> csharp <the -r: list of host/blobs.sh> host/upload-blobs.cs
// (csharp reads a script statement by statement: each statement stays on one line.)
using System.IO;
using Azure.Storage.Blobs;
var root = System.Environment.GetEnvironmentVariable("BLOBS");
foreach (var folder in Directory.GetDirectories(root)) { var container = new BlobContainerClient("UseDevelopmentStorage=true", Path.GetFileName(folder)); container.CreateIfNotExists(); foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories)) { container.GetBlobClient(file.Substring(folder.Length + 1)).Upload(file, true); System.Console.WriteLine(Path.GetFileName(folder) + ": " + file.Substring(folder.Length + 1)); } }
