/*
 * Keeps game progress in one binary file under Unity's persistent data path, shared through a
 * lazily created single instance. The constructor creates an empty file when none exists, so later
 * reads always find a file even before the first save. Writing and reading each open the file,
 * stream one object with BinaryFormatter through the shared stream field, and close it again, so
 * the field only holds an open stream during those calls. Reading passes every type name in the
 * stream through a nested binder that rejects types outside a small allowed set.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


namespace Assets.Scripts
{
			public class FileManager
			{
					/// <summary>
					/// Holds the stream between openFile and closeFile; storetoFile and the
					/// Deserialize call rely on openFile having run first.
					/// </summary>
					private FileStream playerFileObj;
					private string persistantPath = UnityEngine.Application.persistentDataPath;
					private string FILE_NAME = "/CarParking.dat";
					public FileManager ()
					{
						// An existing file is left untouched; only a missing file is created.
						if(File.Exists(persistantPath + FILE_NAME))
						{

						}
						else
						{
							createFile();
						} 
					}

					private static FileManager instance = null;
					public static FileManager getInstance ()
					{
							if (instance == null) {
									instance = new FileManager ();
							}

							return instance;
					}


					private void storetoFile (GameStats statsObj)
					{
							BinaryFormatter bf = new BinaryFormatter ();
							bf.Serialize (playerFileObj, statsObj);
					}

					private void createFile ()
					{
					// File.Create returns an open stream, which is closed at once so later
					// File.Open calls can open the file.
					playerFileObj = File.Create (persistantPath + FILE_NAME);
					closeFile ();
					}



					private void openFile ()
					{
							// FileMode.Open throws rather than create the file if it has been
							// removed since construction.
							playerFileObj = File.Open (persistantPath + FILE_NAME,
					                		FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
					}

					private void closeFile ()
					{
							playerFileObj.Close ();
					}

					public void InserToFile (GameStats statsObj)
					{
						openFile ();
								storetoFile (statsObj);
						closeFile ();
					}

					public GameStats fetchStats ()
					{
						if(!File.Exists(persistantPath + FILE_NAME))
						{
							return null;
						}
						GameStats returnObj = null;
							openFile ();
							BinaryFormatter bf = new BinaryFormatter ();
							bf.Binder = new StatsBinder ();

							try {
									// An empty file, as right after createFile, or a stream
									// holding a type the binder refuses raises
									// SerializationException, caught below so the method returns
									// null instead of throwing.
									returnObj = (GameStats)bf.Deserialize (playerFileObj);
							} 
					catch (System.Runtime.Serialization.SerializationException ex) {
								Debug.LogWarning ("nothing to deserialize: " + ex.ToString ());
							}

							closeFile ();
							
							
							return returnObj;
					}

					// only lets the saved game data and plain value types be read back
					private sealed class StatsBinder : SerializationBinder
					{
							/// <summary>
							/// Rebuilds the type from both names and throws SerializationException
							/// when it can't be found or isn't allowed, which fetchStats turns into
							/// a null result.
							/// </summary>
							public override System.Type BindToType (string assemblyName, string typeName)
							{
									System.Type type = System.Type.GetType (typeName + ", " + assemblyName);
									if (type == null || !isAllowed (type)) {
											throw new System.Runtime.Serialization.SerializationException ("type not allowed: " + typeName);
									}
									return type;
							}

							/// <summary>
							/// Arrays are judged by their element type. Generic types must come
							/// from System.Collections.Generic or this game's assembly, with every
							/// argument allowed, e.g. a List of int passes. Other types pass when
							/// in the same assembly as GameStats, primitive, string, decimal or
							/// DateTime.
							/// </summary>
							private static bool isAllowed (System.Type type)
							{
									if (type.IsArray) {
											return isAllowed (type.GetElementType ());
									}
									if (type.IsGenericType) {
											if (type.Namespace != "System.Collections.Generic" && type.Assembly != typeof(GameStats).Assembly) {
													return false;
											}
											foreach (System.Type argument in type.GetGenericArguments ()) {
													if (!isAllowed (argument)) {
															return false;
													}
											}
											return true;
									}
									return type.Assembly == typeof(GameStats).Assembly
											|| type.IsPrimitive
											|| type == typeof(string)
											|| type == typeof(decimal)
											|| type == typeof(System.DateTime);
							}
					}


			}


}
