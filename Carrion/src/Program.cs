using System;

namespace Carrion
{
#if WINDOWS || XBOX
    static class Program
    {      
        static void Main(string[] args)
        {
            // Setup the audio system
            try
            {
                RallaNo.EVDATIXAudioSystem.Init("Content\\sounds\\audio.xgs",
                    "Content\\sounds\\Wave Bank.xwb",
                    "Content\\sounds\\Sound Bank.xsb");

                bool bStartGame = true;

                try
                {
                    RallaNo.EVDATIXAudioSystem.Test3DSound("scream1");
                }
                catch (System.ArgumentException e)
                {
                    System.Windows.Forms.MessageBox.Show("Carrion Re-Animating does not support 7.1 Surround or Quadraphonic. Please set speaker system to 5.1 or Stereo to play.", "Error");
                    bStartGame = false;
                }

                if (bStartGame)
                
                 using (CarrionGame game = new CarrionGame())
                    {
                        game.Run();
                    }                
            }

            // In case we have a crash, show an error report
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show("We're sorry. Something went wrong. :( \nPress Ctrl-C to copy error report and post on Example Studios forums (http://www.studio.example) and we'll try and get it working for you: \n\n" + e.Message + e.StackTrace, "Error");                
            }
        }
    }
#endif
}
