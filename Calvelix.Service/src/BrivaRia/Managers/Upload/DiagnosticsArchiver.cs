/*
 * Writes a zip file at destinationPath and returns that same path. The zip holds copies of the
 * given log files plus two text entries built from the diagnostic lines and the event viewer text.
 * The nested Archive owns both the file stream and the ZipArchive. All entries must be added
 * before Dispose, which finishes the zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace BrivaRia.Managers.Upload
{
	public class DiagnosticsArchiver
	{
		public async Task<string> CreateArchive(string destinationPath, IEnumerable<string> diagnostics, string eventViewer, IEnumerable<string> logFilesPaths)
		{
			using (var archive = new Archive(destinationPath))
			{
				await archive.AddFiles(logFilesPaths);

				// Lines are joined with "\n", so an empty sequence produces an empty entry.
				await archive.AddString("daemon-logs.txt", string.Join("\n", diagnostics));
				await archive.AddString("eventViewer.txt", eventViewer);
			}

			return destinationPath;
		}

		sealed class Archive : IDisposable
		{
			readonly Stream archiveStream;
			readonly ZipArchive archive;

			public Archive(string destinationPath)
			{
				archiveStream = new FileStream(destinationPath, FileMode.Create);
				// leaveOpen keeps the FileStream alive after the ZipArchive is disposed, so
				// Dispose closes the stream itself.
				archive = new ZipArchive(archiveStream, ZipArchiveMode.Create, leaveOpen: true);
			}

			public async Task AddString(string entryName, string content)
			{
				var zipFileEntry = this.archive.CreateEntry(entryName);
				using (var zipEntryStream = new StreamWriter(zipFileEntry.Open()))
				{
					await zipEntryStream.WriteAsync(content);
				}
			}

			public async Task AddFiles(IEnumerable<string> filePaths)
			{
				void AddFile(string filePath)
				{
					// Only the file name is kept, so every entry sits at the root of the archive.
					this.archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath));
				}

				// Task.Run moves the blocking copies off the caller's thread, but files are still
				// added one at a time.
				await Task.Run(() =>
				{
					foreach (var filePath in filePaths)
					{
						AddFile(filePath);
					}
				});
			}

			public void Dispose()
			{
				// The archive is disposed first so it can write its closing records into the
				// still-open stream. Closing the stream first would leave an incomplete zip.
				this.archive.Dispose();
				this.archiveStream.Close();
				this.archiveStream.Dispose();
			}
		}
	}
}
