/*
 * Wraps SharpSerializer to turn objects into byte arrays and back, using XML mode for the XML
 * methods and binary mode for the others. Each call logs any exception and returns null or
 * default(T) instead of throwing, so callers must check the result. Data must be read back in the
 * same mode it was written in.
 */
using System;
using System.IO;
using UnityEngine;

public static class Serializer{

	public static Byte[] SerializeXML<T>(T values)
	{
		try{
			using(MemoryStream memoryStream = new MemoryStream()){
				Polenter.Serialization.SharpSerializer serializer = new Polenter.Serialization.SharpSerializer(false);
				serializer.Serialize(values, memoryStream);
				return memoryStream.ToArray();
			}
		}catch(Exception e){
			Debug.Log(e);
		}

		return null;
	}

	public static Byte[] Serialize(object values)
	{
		// Logs the object's ToString before serializing.
		Debug.Log ("SERIALIZER SERIALIZE " + values);
		try{
			using(MemoryStream memoryStream = new MemoryStream())
			{
				Polenter.Serialization.SharpSerializer serializer = new Polenter.Serialization.SharpSerializer(true);
				serializer.Serialize(values, memoryStream);
				Byte[] output = memoryStream.ToArray();

				return output;
			}
		}catch(Exception e){
			Debug.Log(e);
		}
		
		return null;
	}


	public static T DeserializeXML<T>(Byte[] input){
		try{
			using(System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(input))
			{
				Polenter.Serialization.SharpSerializer serializer = new Polenter.Serialization.SharpSerializer(false);

				// The cast throws on a type mismatch; the exception is caught, so the call yields
				// default(T).
				return (T) serializer.Deserialize(memoryStream);
			}
		
		}catch(Exception e){
			Debug.Log(e);
		}
		
		return default(T);	
	}

	public static T Deserialize<T>(Byte[] input){
		try{
			using(MemoryStream memoryStream = new MemoryStream(input))
			{
				Polenter.Serialization.SharpSerializer serializer = new Polenter.Serialization.SharpSerializer(true);
				return (T) serializer.Deserialize(memoryStream);
			}
			
		}catch(Exception e){
			Debug.Log(e);
		}
		
		return default(T);	

	}

}
