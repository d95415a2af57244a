/*
 * COM contract for embedding into a host: caption and process id, string properties set and read
 * by name, and services exchanged by name as IDispatch objects.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {

    [ComVisible(true)]
    [Guid("96B85C19-A65F-479A-8396-81F61988D44B")]
    public interface IIntegration {
	string Caption { get; }
	int ProcessId { get; }
	string GetProperty(string name);

	void StartIntegration(object integrationApplication, int style, string reserved);
	void SetProperty(string name, string value);
	void SetService(string name, [MarshalAs(UnmanagedType.IDispatch)] object service);
	[return: MarshalAs(UnmanagedType.IDispatch)]
	object GetService(string name);
    }
}
