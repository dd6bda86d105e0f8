// A stand-in for the Direct3D 11 device behind SharpDX: one COM object, a vtable and a reference count,
// stands for a texture, its device and views. A shared handle is the texture's address.
using System.Runtime.InteropServices;

public static unsafe class Direct3D11
{
    private static readonly nint* vtable = (nint*)NativeMemory.AllocZeroed(29, (nuint)sizeof(nint));

    static Direct3D11()
    {
        vtable[2] = (nint)(delegate* unmanaged<nint*, uint>)&Release;
        vtable[3] = (nint)(delegate* unmanaged<nint*, nint**, int>)&GetDevice;
        vtable[7] = vtable[28] = (nint)(delegate* unmanaged<nint, nint*, nint, nint**, int>)&GetResource;
    }

    public static nint Create()
    {
        nint* instance = (nint*)NativeMemory.Alloc(2, (nuint)sizeof(nint));
        instance[0] = (nint)vtable;
        instance[1] = 1;
        return (nint)instance;
    }

    [UnmanagedCallersOnly]
    private static uint Release(nint* instance) => (uint)--instance[1];

    [UnmanagedCallersOnly]
    private static int GetDevice(nint* texture, nint** device) => Reference(texture, device);

    // CreateShaderResourceView and OpenSharedResource give back the resource they are given.
    [UnmanagedCallersOnly]
    private static int GetResource(nint device, nint* resource, nint unused, nint** result) => Reference(resource, result);

    private static int Reference(nint* instance, nint** result)
    {
        instance[1]++;
        *result = instance;
        return 0;
    }
}
