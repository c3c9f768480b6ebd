/*
 * Registers LiteDB BSON mappings for survey answers and supplies static helpers that rebuild
 * experiment configs and notification-center feature filters from stored documents, using defaults
 * when values are missing or unparsable, plus one that gathers collection diagnostics.
 * ConfigureMapping must run on a mapper before survey answers are read or written through it; the
 * SurveyAnswer constructor relies on the QuestionAnswer registration to read its nested answers.
 */
namespace Calvelix.Infrastructure.Settings;

#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Announcement;
using Domain.Antivirus;
using Domain.Caching;
using Domain.Experiments.Models;
using Domain.Feedback;
using Domain.Features;
using Domain.Functional;
using Domain.Locations;
using Domain.Log.Models;
using Domain.NotificationCenter;
using Domain.NotificationCenter.EventMetadata;
using Domain.NotificationCenter.Models;
using Domain.Settings;
using Domain.ShortProtocol.Models;
using Domain.Survey;
using Domain.VPN;
using LiteDB;
using Services.Interfaces.Astrum.Models;
using Services.Vpn.Locations.Models;
using Storage;

public partial class LiteDbUserSettingsStorage
	: LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage {
	private static void ConfigureMapping(BsonMapper bm) {
		bm.RegisterType<QuestionAnswer>(
			answer => new BsonDocument(new Dictionary<string, BsonValue> {
				{
					nameof(QuestionAnswer.AnswerId), answer.AnswerId
				}, {
					nameof(QuestionAnswer.Answer), answer.Answer
				}, {
					"i", answer.IsSubmitted
				},
			}),
			value => new QuestionAnswer(
				value[nameof(QuestionAnswer.AnswerId)].AsGuid,
				(string)value[nameof(QuestionAnswer.Answer)],
				(bool)value["i"]));

		var surveyAnswerEntityBuilder = bm.Entity<SurveyAnswer>();
		surveyAnswerEntityBuilder.Id(x => x.SurveyId, false);
		surveyAnswerEntityBuilder.Field(x => x.IsRejected, "r");
		surveyAnswerEntityBuilder.Field(x => x.IsSubmitted, "i");
		surveyAnswerEntityBuilder.Field(x => x.Answers, "a");
		// Answers are stored with string keys, so each key is parsed back into a Guid here; a key
		// that is not a Guid string makes new Guid throw.
		surveyAnswerEntityBuilder.Ctor(bson => new SurveyAnswer(
			bson["_id"].AsGuid,
			bson["r"].AsBoolean,
			bson["i"].AsBoolean,
			bm.Deserialize<Dictionary<string, QuestionAnswer>>(bson["a"]).ToDictionary(
				x => new Guid(x.Key),
				x => x.Value)));
	}

	private static ExperimentConfig? MapConfig(BsonDocument? doc) {
		// A missing document, a null variants field and an empty array all give null, so callers
		// see "no config" instead of an empty list.
		if (doc is null || doc["ConfigurationVariants"].RawValue is null || doc["ConfigurationVariants"].AsArray.Count == 0) {
			return null;
		}

		return new ExperimentConfig(doc["ConfigurationVariants"].AsArray.Select(x => x.AsString).ToList());
	}

	private static NotificationCenterFeatureFilters? MapFilters(BsonDocument? document) {
		if (document is null) {
			return null;
		}

		return new NotificationCenterFeatureFilters(
			SafeEnumParse(nameof(NotificationCenterFeatureFilters.Cloud), ref document),
			SafeEnumParse(nameof(NotificationCenterFeatureFilters.Clean), ref document),
			SafeEnumParse(nameof(NotificationCenterFeatureFilters.Breach), ref document),
			SafeEnumParse(nameof(NotificationCenterFeatureFilters.Antivirus), ref document),
			SafeEnumParse(nameof(NotificationCenterFeatureFilters.ShareCenter), ref document));
	}

	/// <summary>
	/// Any exception (a value that is not a string, or a name the enum lacks) is swallowed and the
	/// given default is returned.
	/// </summary>
	private static M SafeEnumParse<M>(
		BsonValue o,
		M defaultState) {
		try {
			return (M)Enum.Parse(typeof(M), (string)o);
		} catch (Exception) {
			return defaultState;
		}
	}

	private static Dictionary<string, string>? ExtractDiagnostics(ILiteDatabase database, string collectionName) {
		// The existence flag becomes "True" or "False" through bool.ToString.
		return database == null
			? null
			: new Dictionary<string, string> {
				{
					"collection_name", collectionName
				}, {
					"collection_exists",
					database.CollectionExists(collectionName).ToString()
				}, {
					"collections",
					string.Join(", ", database.GetCollectionNames())
				},
			};
	}

	/// <summary>
	/// Used only after MapFilters has ruled out a null document; each filter that fails to parse
	/// becomes FeatureState.Unhandled.
	/// </summary>
	private static FeatureState SafeEnumParse(
		string key,
		ref BsonDocument? data) {
		return SafeEnumParse(data![key], FeatureState.Unhandled);
	}
}
