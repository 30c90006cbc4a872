// Stand-in for the platform's OpenGL ES 1.x binding: each call hands on to Mesa's
// libGLESv1_CM.so.1. The values are the real GL ones.
using System;
using System.Runtime.InteropServices;

namespace RedFiveLabs.Mobile.OpenGL
{
    /// <summary>
    /// GL and EGL values as the programs name them.
    /// </summary>
    public enum Attributes
    {
        COLOR_BUFFER_BIT = 0x4000,
        TEXTURE_2D = 0x0DE1,
        BLEND = 0x0BE2,
        DEPTH_TEST = 0x0B71,
        SRC_ALPHA = 0x0302,
        ONE_MINUS_SRC_ALPHA = 0x0303,
        BUFFER_SIZE = 0x3020,
        DEPTH_SIZE = 0x3025,
        QUERY_STRING_VENDOR = 0x3053,
        QUERY_STRING_VERSION = 0x3054
    }

    public enum Matrix
    {
        MODELVIEW = 0x1700,
        PROJECTION = 0x1701
    }

    public static class GL
    {
        const string Lib = "libGLESv1_CM.so.1";

        public const int GL_ONE = 1;
        public const int GL_LINE_LOOP = 0x0002;
        public const int GL_TRIANGLES = 0x0004;
        public const int GL_TRIANGLE_STRIP = 0x0005;
        public const int GL_TRIANGLE_FAN = 0x0006;
        public const int GL_SRC_ALPHA = 0x0302;
        internal const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const int GL_BLEND = 0x0BE2;
        internal const int GL_UNPACK_ALIGNMENT = 0x0CF5;
        public const int GL_TEXTURE_2D = 0x0DE1;
        internal const int GL_UNSIGNED_BYTE = 0x1401;
        public const int GL_FLOAT = 0x1406;
        internal const int GL_RGB = 0x1907;
        internal const int GL_RGBA = 0x1908;
        public const int GL_FLAT = 0x1D00;
        public const int GL_MODULATE = 0x2100;
        public const int GL_TEXTURE_ENV_MODE = 0x2200;
        public const int GL_TEXTURE_ENV = 0x2300;
        internal const int GL_LINEAR_MIPMAP_LINEAR = 0x2703;
        internal const int GL_TEXTURE_MIN_FILTER = 0x2801;
        public const int GL_VERTEX_ARRAY = 0x8074;
        public const int GL_NORMAL_ARRAY = 0x8075;
        internal const int GL_TEXTURE_COORD_ARRAY = 0x8078;
        internal const int GL_GENERATE_MIPMAP = 0x8191;

        public const int ONE = GL_ONE;
        public const int TRIANGLE_STRIP = GL_TRIANGLE_STRIP;
        public const int SRC_ALPHA = GL_SRC_ALPHA;
        public const int BLEND = GL_BLEND;
        public const int TEXTURE_2D = GL_TEXTURE_2D;
        public const int FLOAT = GL_FLOAT;
        public const int FLAT = GL_FLAT;
        public const int MODULATE = GL_MODULATE;
        public const int TEXTURE_ENV_MODE = GL_TEXTURE_ENV_MODE;
        public const int TEXTURE_ENV = GL_TEXTURE_ENV;

        // GL reads the arrays only when it draws, so each stays pinned until the next pointer call.
        static GCHandle vertexArray, texCoordArray;

        [DllImport(Lib, EntryPoint = "glEnable")] public static extern void Enable(int cap);
        [DllImport(Lib, EntryPoint = "glDisable")] public static extern void Disable(int cap);
        [DllImport(Lib, EntryPoint = "glEnableClientState")] public static extern void EnableClientState(int array);
        [DllImport(Lib, EntryPoint = "glDisableClientState")] public static extern void DisableClientState(int array);
        [DllImport(Lib, EntryPoint = "glClear")] public static extern void Clear(int mask);
        [DllImport(Lib, EntryPoint = "glClearColor")] public static extern void ClearColor(float red, float green, float blue, float alpha);
        [DllImport(Lib, EntryPoint = "glViewport")] public static extern void ViewPort(int x, int y, int width, int height);
        [DllImport(Lib, EntryPoint = "glMatrixMode")] public static extern void MatrixMode(int mode);
        [DllImport(Lib, EntryPoint = "glLoadIdentity")] public static extern void LoadIdentity();
        [DllImport(Lib, EntryPoint = "glOrthof")] public static extern void Orthof(float left, float right, float bottom, float top, float near, float far);
        [DllImport(Lib, EntryPoint = "glFrustumf")] internal static extern void Frustumf(float left, float right, float bottom, float top, float near, float far);
        [DllImport(Lib, EntryPoint = "glPushMatrix")] public static extern void PushMatrix();
        [DllImport(Lib, EntryPoint = "glPopMatrix")] public static extern void PopMatrix();
        [DllImport(Lib, EntryPoint = "glTranslatef")] public static extern void Translatef(float x, float y, float z);
        [DllImport(Lib, EntryPoint = "glScalef")] public static extern void Scalef(float x, float y, float z);
        [DllImport(Lib, EntryPoint = "glColor4f")] public static extern void Color4f(float red, float green, float blue, float alpha);
        [DllImport(Lib, EntryPoint = "glBlendFunc")] public static extern void BlendFunc(int sfactor, int dfactor);
        [DllImport(Lib, EntryPoint = "glShadeModel")] public static extern void ShadeModel(int mode);
        [DllImport(Lib, EntryPoint = "glBindTexture")] public static extern void BindTexture(int target, int texture);
        [DllImport(Lib, EntryPoint = "glTexEnvf")] public static extern void TexEnvf(int target, int pname, float param);
        [DllImport(Lib, EntryPoint = "glDrawArrays")] public static extern void DrawArrays(int mode, int first, int count);
        [DllImport(Lib, EntryPoint = "glFlush")] public static extern void Flush();
        [DllImport(Lib, EntryPoint = "glGenTextures")] internal static extern void GenTextures(int n, int[] textures);
        [DllImport(Lib, EntryPoint = "glTexParameterf")] internal static extern void TexParameterf(int target, int pname, float param);
        [DllImport(Lib, EntryPoint = "glPixelStorei")] internal static extern void PixelStorei(int pname, int param);
        [DllImport(Lib, EntryPoint = "glTexImage2D")] internal static extern void TexImage2D(int target, int level, int internalFormat, int width, int height, int border, int format, int type, byte[] pixels);
        [DllImport(Lib)] static extern void glVertexPointer(int size, int type, int stride, IntPtr pointer);
        [DllImport(Lib)] static extern void glTexCoordPointer(int size, int type, int stride, IntPtr pointer);

        public static void Enable(Attributes cap) { Enable((int)cap); }
        public static void Disable(Attributes cap) { Disable((int)cap); }
        public static void Clear(Attributes mask) { Clear((int)mask); }
        public static void MatrixMode(Matrix mode) { MatrixMode((int)mode); }
        public static void BlendFunc(Attributes sfactor, Attributes dfactor) { BlendFunc((int)sfactor, (int)dfactor); }

        public static void VertexPointer(int size, int type, int stride, float[] pointer)
        {
            EnableClientState(GL_VERTEX_ARRAY);
            glVertexPointer(size, type, stride, Pin(ref vertexArray, pointer));
        }

        public static void TexCoordPointer(int size, int type, int stride, float[] pointer)
        {
            EnableClientState(GL_TEXTURE_COORD_ARRAY);
            glTexCoordPointer(size, type, stride, Pin(ref texCoordArray, pointer));
        }

        static IntPtr Pin(ref GCHandle handle, float[] array)
        {
            if (handle.IsAllocated) handle.Free();
            handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            return handle.AddrOfPinnedObject();
        }
    }

    public static class GLU
    {
        public static void Perspective(float fovy, float aspect, float zNear, float zFar)
        {
            float top = zNear * (float)Math.Tan(fovy * Math.PI / 360.0);
            GL.Frustumf(-top * aspect, top * aspect, -top, top, zNear, zFar);
        }
    }
}
