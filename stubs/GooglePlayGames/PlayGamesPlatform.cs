// Stands in for Google Play Games' saved games API (GooglePlayGames, .BasicApi, .BasicApi.SavedGame):
// each saved game is a file named after it under persistentDataPath/SavedGames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		public static PlayGamesPlatform Instance { get { return instance; } }

		private readonly ISavedGameClient savedGame = new FileSavedGameClient();
		public ISavedGameClient SavedGame { get { return savedGame; } }
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1 }
	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}

	public class SavedGameMetadataUpdate
	{
		public string Description;
		public TimeSpan? PlayedTime;
		public byte[] PngCoverImage;

		public class Builder
		{
			private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
			public Builder WithUpdatedDescription(string description) { update.Description = description; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { update.PlayedTime = newPlayedTime; return this; }
			public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { update.PngCoverImage = newPngCoverImage; return this; }
			public SavedGameMetadataUpdate Build() { return update; }
		}
	}

	/// <summary>
	/// A saved game's file: description, played time (ticks), cover PNG and data, each bytes with their length first.
	/// </summary>
	internal class SavedGameFile : ISavedGameMetadata
	{
		public string Filename { get; private set; }
		public string Description = "";
		public TimeSpan TotalTimePlayed;
		public byte[] CoverImage = new byte[0], Data = new byte[0];

		public static string Folder {
			get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "SavedGames")).FullName; }
		}

		public static SavedGameFile Read(string filename)
		{
			SavedGameFile g = new SavedGameFile { Filename = filename };
			string path = Path.Combine(Folder, filename);
			if (File.Exists(path)) {
				using (BinaryReader r = new BinaryReader(File.OpenRead(path))) {
					g.Description = r.ReadString();
					g.TotalTimePlayed = new TimeSpan(r.ReadInt64());
					g.CoverImage = r.ReadBytes(r.ReadInt32());
					g.Data = r.ReadBytes(r.ReadInt32());
				}
			}
			return g;
		}

		public void Write()
		{
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Folder, Filename)))) {
				w.Write(Description);
				w.Write(TotalTimePlayed.Ticks);
				w.Write(CoverImage.Length);
				w.Write(CoverImage);
				w.Write(Data.Length);
				w.Write(Data);
			}
		}
	}

	internal class FileSavedGameClient : ISavedGameClient
	{
		// One copy per name is kept, so no conflict arises to resolve.
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// The callback runs before this method returns, always with Success, whatever the
			// source, strategy or sign-in state; the real plugin answers asynchronously and
			// reports an error status when the player is not authenticated.
			callback(SavedGameRequestStatus.Success, SavedGameFile.Read(filename));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			// Reads the file whether or not the metadata was opened, while the real plugin gives
			// an error status for metadata that is not open.
			completedCallback(SavedGameRequestStatus.Success, SavedGameFile.Read(metadata.Filename).Data);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameFile g = SavedGameFile.Read(metadata.Filename);
			if (updateForMetadata.Description != null) g.Description = updateForMetadata.Description;
			if (updateForMetadata.PlayedTime.HasValue) g.TotalTimePlayed = updateForMetadata.PlayedTime.Value;
			if (updateForMetadata.PngCoverImage != null) g.CoverImage = updateForMetadata.PngCoverImage;
			g.Data = updatedBinaryData;
			g.Write();
			Debug.Log("Saved game '" + g.Filename + "' written: " + g.Data.Length + " bytes, " + g.Description);
			callback(SavedGameRequestStatus.Success, g);
		}

		// No one chooses here: the UI picks the most recently saved game.
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			// maxDisplayedSavedGames and the create and delete flags are ignored here, though the
			// real plugin uses them to shape its picker.
			FileInfo latest = new DirectoryInfo(SavedGameFile.Folder).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
			if (latest == null) {
				Debug.Log(uiTitle + ": no saved game, the UI is closed");
				callback(SelectUIStatus.UserClosedUI, null);
				return;
			}
			Debug.Log(uiTitle + ": picks the most recently saved game '" + latest.Name + "' (" + latest.LastWriteTime + ")");
			callback(SelectUIStatus.SavedGameSelected, SavedGameFile.Read(latest.Name));
		}
	}
}
