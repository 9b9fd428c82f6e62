/*
 * ES2 handler for CanvasRenderer that saves and loads only hideFlags. The one-argument Read gets
 * or creates an instance and fills it through the two-argument Read, so Write and Read must keep
 * the same field order and types.
 */
using System;
using UnityEngine;

public class ES2UserType_UnityEngineCanvasRenderer : ES2Type
{
	public ES2UserType_UnityEngineCanvasRenderer() : base(typeof(UnityEngine.CanvasRenderer)){}
	public override void Write(System.Object obj, ES2Writer writer)
	{
		UnityEngine.CanvasRenderer data = (UnityEngine.CanvasRenderer)obj;
		writer.Write(data.hideFlags);
	}

	public override System.Object Read(ES2Reader reader)
	{
		UnityEngine.CanvasRenderer data = ES2Type.GetOrCreate<UnityEngine.CanvasRenderer>();
		Read(reader, data);
		return data;
	}

	public override void Read(ES2Reader reader, System.Object c)
	{
		UnityEngine.CanvasRenderer data = (UnityEngine.CanvasRenderer)c;
		data.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}
