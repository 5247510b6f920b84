// Stand-in for the native H.323 component (a COM server), which can't run here. It is no phone:
// it only hands out the connection point for _IH323Events, keeps the sinks advised on it, and
// calls them when told to through Fire, as the network would make the component do.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using ATLH323Lib;
    using ComTypes = System.Runtime.InteropServices.ComTypes;

    public class H323 : ComTypes.IConnectionPointContainer
    {
        const int S_OK = 0, E_NOTIMPL = unchecked((int)0x80004001), E_NOINTERFACE = unchecked((int)0x80004002);
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr ppv);
        delegate uint RefCountFn(IntPtr self);
        delegate int AdviseFn(IntPtr self, IntPtr pUnkSink, out int pdwCookie);
        delegate int UnadviseFn(IntPtr self, int dwCookie);
        delegate int NotImplFn(IntPtr self, IntPtr arg);

        // The connection point's native vtable: IUnknown's three slots, then IConnectionPoint's five.
        static readonly Delegate[] Slots =
        {
            new QueryInterfaceFn(QueryInterface), new RefCountFn(AddRef), new RefCountFn(Release),
            new NotImplFn(NotImpl), new NotImplFn(NotImpl), new AdviseFn(Advise), new UnadviseFn(Unadvise),
            new NotImplFn(NotImpl)
        };
        static readonly IntPtr VTable = MakeVTable();

        readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
        readonly IntPtr connectionPoint;
        int lastCookie;

        public H323()
        {
            // The native object: its vtable, then a handle back to this component.
            connectionPoint = Marshal.AllocHGlobal(2 * IntPtr.Size);
            Marshal.WriteIntPtr(connectionPoint, VTable);
            Marshal.WriteIntPtr(connectionPoint, IntPtr.Size, GCHandle.ToIntPtr(GCHandle.Alloc(this)));
        }

        public void EnumConnectionPoints(out ComTypes.IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        public void FindConnectionPoint(ref Guid riid, out ComTypes.IConnectionPoint ppCP)
        {
            if (riid != typeof(_IH323Events).GUID)
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            ppCP = (ComTypes.IConnectionPoint)Marshal.GetObjectForIUnknown(connectionPoint);
        }

        /// <summary>
        /// Calls, on every advised sink, the _IH323Events method that carries dispId.
        /// </summary>
        public void Fire(int dispId, params object[] args)
        {
            MethodInfo method = typeof(_IH323Events).GetMethods()
                .Single(m => m.GetCustomAttribute<DispIdAttribute>().Value == dispId);
            object[] current;
            lock (sinks) current = sinks.Values.ToArray();
            foreach (object sink in current)
            {
                method.Invoke(sink, args);
            }
        }

        static IntPtr MakeVTable()
        {
            IntPtr vtable = Marshal.AllocHGlobal(Slots.Length * IntPtr.Size);
            for (int i = 0; i < Slots.Length; i++)
            {
                Marshal.WriteIntPtr(vtable, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(Slots[i]));
            }
            return vtable;
        }

        static H323 Owner(IntPtr self)
        {
            return (H323)GCHandle.FromIntPtr(Marshal.ReadIntPtr(self, IntPtr.Size)).Target;
        }

        static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            bool known = iid == IID_IUnknown || iid == typeof(ComTypes.IConnectionPoint).GUID;
            ppv = known ? self : IntPtr.Zero;
            return known ? S_OK : E_NOINTERFACE;
        }

        // The native object lives as long as its component, so references are not counted.
        static uint AddRef(IntPtr self) { return 1; }

        static uint Release(IntPtr self) { return 1; }

        static int NotImpl(IntPtr self, IntPtr arg) { return E_NOTIMPL; }

        static int Advise(IntPtr self, IntPtr pUnkSink, out int pdwCookie)
        {
            H323 owner = Owner(self);
            lock (owner.sinks)
            {
                pdwCookie = ++owner.lastCookie;
                owner.sinks.Add(pdwCookie, Marshal.GetObjectForIUnknown(pUnkSink));
            }
            return S_OK;
        }

        static int Unadvise(IntPtr self, int dwCookie)
        {
            H323 owner = Owner(self);
            lock (owner.sinks) return owner.sinks.Remove(dwCookie) ? S_OK : CONNECT_E_NOCONNECTION;
        }
    }
}
