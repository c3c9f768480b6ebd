/*
 * Empty marker attribute; only its presence on a target carries meaning.
 */
using System;

namespace Calvelix.Domain.Common.Attributes
{
	public class HasNoTranslationAttribute : Attribute
	{
	}
}
