DejaVu Sans
Bold
