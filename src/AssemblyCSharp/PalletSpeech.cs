/*
 * Picks a random line of speech text for a pallet, looked up first by personality and then by
 * speech situation. The static two-level table is built on the first getSpeech call and reused
 * after that. Callers get null when either key has no entry. The "\n" inside the strings breaks
 * the displayed text onto several lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class PalletSpeech
	{
		/// <summary>
		/// The outer key is the personality and the inner key is the speech situation, and each
		/// leaf list holds one or more candidate lines. The field stays null until init runs.
		/// </summary>
		static Dictionary<Pallet.PersonalityType, Dictionary<Pallet.SpeechType, List<string>>> _dict;
		
		/// <summary>
		/// Fills _dict with four personalities, each given the same five speech types. Each call
		/// builds a fresh table, so getSpeech only calls it while _dict is null. Dictionary.Add
		/// throws on a duplicate key, so a speech type may appear only once per personality.
		/// </summary>
		static void init() {
			_dict = new Dictionary<Pallet.PersonalityType, Dictionary<Pallet.SpeechType, List<string>>>();
			
			// angry
			Dictionary<Pallet.SpeechType, List<string>> d = new Dictionary<Pallet.SpeechType, List<string>>();
			d.Add(Pallet.SpeechType.damage, new List<string>() {
				"Are you crazy?!\nBe careful with me!",
				"Come on!\nBe careful!",
				"What are\nyou doing?!"
			});
			d.Add(Pallet.SpeechType.dropoff, new List<string>() {
				"Put me\ndown here!",
				"This is the place!",
				"Put me down,\nput me down!"
			});
			d.Add(Pallet.SpeechType.impatient, new List<string>() {
				"Are we ever\ngetting there?",
				"Are we there soon?"
			});
			d.Add(Pallet.SpeechType.approach, new List<string>() {
				"Pick me up!\nPick me up!",
				"Come on!\nPick me up!"
			});
			d.Add(Pallet.SpeechType.pickupStart, new List<string>() {
				"OK\nLets go!",
				"Lets get going!"
			});
			// Stores the filled inner map, and d is then pointed at a new map, so each personality
			// owns its own inner dictionary.
			_dict.Add(Pallet.PersonalityType.angry, d);
			
			// polite
			d = new Dictionary<Pallet.SpeechType, List<string>>();
			d.Add(Pallet.SpeechType.damage, new List<string>() {
				"Please be\ncareful...",
				"That hurt :("
			});
			d.Add(Pallet.SpeechType.dropoff, new List<string>() {
				"Please drop\nme here.",
				"This would\nbe great",
				"If you could drop\nme here please."
			});
			d.Add(Pallet.SpeechType.impatient, new List<string>() {
				"Are we getting\nthere soon?"
			});
			d.Add(Pallet.SpeechType.approach, new List<string>() {
				"Please pick\nme up."
			});
			d.Add(Pallet.SpeechType.pickupStart, new List<string>() {
				"Lets go please.",
				"Thank you"
			});
			_dict.Add(Pallet.PersonalityType.polite, d);
			
			// retarded
			d = new Dictionary<Pallet.SpeechType, List<string>>();
			d.Add(Pallet.SpeechType.damage, new List<string>() {
				"Hodor!",
				"Umghhf!",
				"Huffghh!"
			});
			d.Add(Pallet.SpeechType.dropoff, new List<string>() {
				"Me schleep har",
				"Gohf drop here"
			});
			d.Add(Pallet.SpeechType.impatient, new List<string>() {
				"Humfli Gummhff?"
			});
			d.Add(Pallet.SpeechType.approach, new List<string>() {
				"Goofgi!\nGoffgi!"
			});
			d.Add(Pallet.SpeechType.pickupStart, new List<string>() {
				"Hodor!",
				"Carry me?"
			});
			_dict.Add(Pallet.PersonalityType.retarded, d);
			
			// swedish
			d = new Dictionary<Pallet.SpeechType, List<string>>();
			d.Add(Pallet.SpeechType.damage, new List<string>() {
				"Aj!",
				"Va forsiktig!",
				"Sluta krocka!",
				"Va pysslar\ndu med?",
				"Akta sillen!"
			});
			d.Add(Pallet.SpeechType.dropoff, new List<string>() {
				"Har blir bra!",
				"Slapp av mig!",
				"Slapp!"
			});
			d.Add(Pallet.SpeechType.impatient, new List<string>() {
				"Skynda!\nSkynda!",
				"e vi framme\nsnart?"
			});
			d.Add(Pallet.SpeechType.approach, new List<string>() {
				"Plocka upp\nmig da!"
			});
			d.Add(Pallet.SpeechType.pickupStart, new List<string>() {
				"Da kor vi!",
				"Mot\navlastnings-\nplatsen!",
				"Hupphupp!"
			});
			_dict.Add(Pallet.PersonalityType.swedish, d);
		}
		
		public static string getSpeech(Pallet.PersonalityType personality, Pallet.SpeechType speech) {
			// The table is built on first use and then shared by every later call.
			if (_dict == null) {
				init();
			}
			// Both keys are checked, so a personality or speech type without lines returns null
			// instead of raising KeyNotFoundException.
			if (_dict.ContainsKey(personality) && _dict[personality].ContainsKey(speech)) {
				
				List<string> l = _dict[personality][speech];
				// The int overload of Random.Range leaves out the upper bound, so a three-line
				// list yields index 0, 1 or 2 and every entry can be picked.
				return l[UnityEngine.Random.Range(0, l.Count)];
			}
			return null;
		}
	}
}
