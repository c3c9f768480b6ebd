/*
 * Immutable changelog dialog data; required init properties force setting version, changelog text
 * and release stage at creation.
 */
using Calvelix.Utilities.AppVersion.Models;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Dialogs.ChangeLog.Models {
	public record ChangelogDialogModel {
		public required string Version { get; init; }
		public required string Changelog { get; init; }
		public required ReleaseStage ReleaseStage { get; init; }
	}
}
