// Stands in for the Unity engine, which can't be had here: a plain scene of GameObjects and their components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only the tag, layer, pose, scale and a Collider are copied, and no children; Unity
        /// clones every component and child.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.parent = parent;
            if (original.GetComponent<Collider>() != null)
                copy.AddComponent<Collider>();
            return copy;
        }

        /// <summary>
        /// Removes a GameObject at once without sending OnDestroy, and a component passed here is
        /// ignored; Unity waits until the frame ends, calls OnDestroy and can destroy a single
        /// component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject.scene.Remove(obj as GameObject);
        }
    }

    public class GameObject : Object
    {
        // the live scene, in the order its objects were made
        public static readonly List<GameObject> scene = new List<GameObject>();

        readonly List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components) {
                if (component is T found)
                    return found;
            }
            return null;
        }

        // calls that parameterless method, whatever its access, on each enabled MonoBehaviour
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray()) {
                if (component is MonoBehaviour behaviour && behaviour.enabled) {
                    MethodInfo method = component.GetType().GetMethod(methodName,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                    if (method != null)
                        method.Invoke(component, null);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// A plain field: position stays a world value and no parent moves its children, unlike
        /// Unity.
        /// </summary>
        public Transform parent;

        // turns forward (+z) toward the point, up kept up
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            double pitch = Math.Atan2(-d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
            double yaw = Math.Atan2(d.x, d.z);
            rotation = Quaternion.Euler((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }
}
