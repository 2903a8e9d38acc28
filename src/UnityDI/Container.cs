using System;
using System.Collections.Generic;
using System.Reflection;
using UnityDI.Finders;
using UnityDI.Providers;
using UnityDI.TypeBinding;
using UnityEngine;

namespace UnityDI
{
	/// <summary>
	/// Keeps a provider for each registered type and sets the [Dependency] properties of objects
	/// from them.
	/// </summary>
	public class Container
	{
		private readonly Dictionary<Type, IProviderWrapper> _providers = new Dictionary<Type, IProviderWrapper>();

		/// <summary>
		/// Registers the first component that is a T on the scene GameObject of this name. The
		/// object is looked up again at each resolve.
		/// </summary>
		public void RegisterSceneObject<T>(string objectName) where T : class
		{
			Register(new SceneObjectProvider<T>(objectName, new GameObjectFinder()));
		}

		/// <summary>
		/// Registers an object that already exists.
		/// </summary>
		public void RegisterInstance<T>(T obj) where T : class
		{
			Register(new InstanceProvider<T>(obj));
		}

		/// <summary>
		/// Registers one T, created and built up at the first resolve.
		/// </summary>
		public void RegisterSingleton<T>() where T : class, new()
		{
			RegisterSingleton<T, T>();
		}

		/// <summary>
		/// Registers one TDerived under TBase, created and built up at the first resolve.
		/// </summary>
		public void RegisterSingleton<TBase, TDerived>() where TBase : class where TDerived : class, TBase, new()
		{
			Register<TBase>(new SingletonProvider<TBase, TDerived>());
		}

		/// <summary>
		/// Registers TDerived under TBase; each resolve creates and builds up a new one.
		/// </summary>
		public void RegisterType<TBase, TDerived>() where TBase : class where TDerived : class, TBase, new()
		{
			Register<TBase>(new TypeProvider<TBase, TDerived>());
		}

		/// <summary>
		/// Returns the object registered for T, or null (with a warning) if there is none.
		/// </summary>
		public T Resolve<T>() where T : class
		{
			return (T)Resolve(typeof(T));
		}

		/// <summary>
		/// Sets every property marked [Dependency], inherited and non-public setters included, then
		/// calls IDependent.OnInjected. A property that cannot be resolved is left as it is.
		/// </summary>
		public void BuildUp(object obj)
		{
			// Each class of the hierarchy is read on its own, because a private setter declared in
			// a base class cannot be reached through the derived type.
			for (var type = obj.GetType(); type != null; type = type.BaseType)
			{
				foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public |
					BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!property.IsDefined(typeof(Dependency), true))
						continue;
					var value = Resolve(property.PropertyType);
					if (value != null)
						property.SetValue(obj, value, null);
				}
			}

			var dependent = obj as IDependent;
			if (dependent != null)
				dependent.OnInjected();
		}

		private void Register<T>(IObjectProvider<T> provider) where T : class
		{
			_providers[typeof(T)] = new ProviderWrapper<T>(provider);
			Debug.Log("UnityDI: " + typeof(T).Name + " registered");
		}

		private object Resolve(Type type)
		{
			IProviderWrapper provider;
			if (!_providers.TryGetValue(type, out provider))
			{
				Debug.LogWarning("UnityDI: " + type.FullName + " is not registered");
				return null;
			}
			return provider.GetObject(this);
		}
	}
}
