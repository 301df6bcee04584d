test:
	mcs -t:library -r:System.Windows.Forms -out:GaldeRex.dll src/*.cs
	mcs -r:GaldeRex.dll -out:Tests.exe tests/*.cs
	python3 stubs/device.py "X" "A;M;2;127.0.0.2;127.0.0.2" "A;G;1;127.0.0.3;127.0.0.2" &
	BELVEVIK_DISCOVERY_IP=127.0.0.1 xvfb-run -a timeout 60 mono Tests.exe
