/*
 * Loads the lift. Start stores the instance and starts a coroutine that waits frame by frame until
 * a "YARD" object exists. The coroutine then reads "lifter.unity3d" from Lifter.assetPath into an
 * AssetBundle and instantiates "LifterPrefab" with LifterBehaviour attached. OnDestroy unloads the
 * bundle along with assets loaded from it.
 */
using System;
using System.Collections;
using System.IO;
using MSCLoader;
using UnityEngine;

namespace Lifter
{
	public class ModBehaviour : MonoBehaviour
	{
		private static AssetBundle m_bundle;

		private static ModBehaviour m_instance;

		public static ModBehaviour Instance
		{
			get
			{
				return m_instance;
			}
		}

		private void Start()
		{
			m_instance = this;
			StartCoroutine(SetupMod());
		}

		private IEnumerator SetupMod()
		{
			while (GameObject.Find("YARD") == null)
			{
				yield return null;
			}
			var bundlePath = Path.Combine(Lifter.assetPath, "lifter.unity3d");
			if (!File.Exists(bundlePath))
			{
				ModConsole.Error($"Couldn't find asset bundle from path {bundlePath}");
				// If the file is missing, the error is logged and no prefab is created.
				yield break;
			}
			m_bundle = AssetBundle.CreateFromMemoryImmediate(File.ReadAllBytes(bundlePath));
			ModConsole.Print($"{Lifter.nnombre} loaded successfully. / Autor = {Lifter.aauthor} / Version = {Lifter.vversion}");
			LoadAssets();
		}

		private void LoadAssets()
		{
			UnityEngine.Object.Instantiate(m_bundle.LoadAsset<GameObject>("LifterPrefab")).AddComponent<LifterBehaviour>();
		}

		private void OnDestroy()
		{
			m_bundle?.Unload(true);
		}
	}
}
