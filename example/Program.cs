using System.Reflection;
using UnityEngine;

// Unity's part: a scene with a main camera and TestComponent, whose Start and Update it calls.
TestServer.Start(int.Parse(args[0]), int.Parse(args[1]));
float[] pose = args[2..].Select(float.Parse).ToArray();
Transform camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform;
camera.position = new(pose[0], pose[1], pose[2]);
camera.rotation = new(pose[3], pose[4], pose[5], pose[6]);
TestComponent component = new GameObject("Test").AddComponent<TestComponent>();
Call("Start");
for (int frame = 0; frame < 3 && component; frame++)
{
    Call("Update");
}

void Call(string method) => typeof(TestComponent).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(component, null);
