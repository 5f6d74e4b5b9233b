/*
 * Data record for one hieroglyphic, read from JSON, with names keyed by language and a Resources
 * path for its sprite. The full list is read once and cached in a static field. LoadByID scans
 * that list and returns the first match, or null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace Noun
{
	[UsedImplicitly]
	public class Hieroglyphic
	{
		public string ID { get; set; }
		public string Resource { get; set; }
		public bool Hidden { get; set; }
		public Dictionary<string, string> Names { get; set; }

		public Sprite LoadSprite()
		{
			return Resources.Load<Sprite>(Resource);
		}

		[CanBeNull]
		private static Hieroglyphic[] _hieroglyphics;

		public static Hieroglyphic[] LoadHieroglyphics()
		{
			if (_hieroglyphics != null) return _hieroglyphics;
			List<Hieroglyphic> hieroglyphicsList = new List<Hieroglyphic>();
			int i = 0;
			while (true)
			{
				// Files are numbered from 0 and read until the first missing one, so a gap in the
				// numbering skips every file after it.
				TextAsset data = Resources.Load<TextAsset>("NounData/Hieroglyphics" + i);
				if (data == null) break;
				foreach (var level in JsonConvert.DeserializeObject<Hieroglyphic[]>(data.text))
				{
					hieroglyphicsList.Add(level);
				}

				i++;
			}

			_hieroglyphics = hieroglyphicsList.ToArray();
			return _hieroglyphics;
		}

		[CanBeNull]
		public static Hieroglyphic LoadByID(string id)
		{
			foreach (var hieroglyphic in LoadHieroglyphics())
			{
				if (hieroglyphic.ID == id)
					return hieroglyphic;
			}

			return null;
		}
	}
}
